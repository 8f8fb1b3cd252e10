/*
 * Runs the image uploader against the local image server that LocalData starts. It checks that
 * node pictures are uploaded, their URLs stored on the nodes and served back byte for byte, that
 * large pictures are recompressed to JPEG, that failures while the server is down are recorded and
 * retried later, and that an unknown URL downloads as null. The tests share LocalData through its
 * xUnit collection, so they run one at a time with one data folder and one server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Business;
using Business.BusinessModel;
using Business.BusinessModel.Repository;
using Business.ICloud;
using Common;
using DAL;
using Infrastucture;
using Infrastucture.EventNames;
using MindNetCommon.Helper;
using Newtonsoft.Json;
using Xunit;

[Collection("LocalData")]
public class ImageUploadTests
{
    private readonly LocalData _data;
    private readonly NodeRepository _repository = new NodeRepository(DatabaseType.SqliteDatabase);
    /// <summary>
    /// Holds the last status counts published on ImageUploadSuccessStatusEvent, keyed by names such
    /// as "waiting" and "failed".
    /// </summary>
    private Dictionary<string, int> _finishedStatus;

    public ImageUploadTests(LocalData data)
    {
        _data = data;
        // Every new test instance adds one more subscriber, and the event keeps all of them. Older
        // instances' handlers still fire, but each writes only to its own field.
        EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<ImageUploadSuccessStatusEvent>().Subscribe(status => _finishedStatus = status);
    }

    /// <summary>
    /// Runs the upload and waits until the uploader has tried every picture.
    /// </summary>
    private static bool WaitForUpload(Action<ImageUploader> start, int seconds = 60)
    {
        using (ManualResetEventSlim finished = new ManualResetEventSlim())
        {
            ImageUploader uploader = ImageUploader.GetInstance();
            // The callback is set before the upload starts so that a quick finish cannot be
            // missed. The event stays set, so Wait returns at once if it already fired.
            uploader.UploadFinishedCallback = finished.Set;
            start(uploader);
            bool done = finished.Wait(TimeSpan.FromSeconds(seconds));
            // Clearing the callback keeps a later run from setting this event after using disposes
            // it.
            uploader.UploadFinishedCallback = null;
            return done;
        }
    }

    private List<NodeModel> StoreWithPictures(params string[] identifiers)
    {
        List<NodeModel> nodes = identifiers.Select(id => new NodeModel { Identifier = id }).ToList();
        // Nodes go into the database first; then each gets a noisy PNG named by its identifier in
        // the images folder.
        _repository.SaveToDatabase(nodes);
        foreach (string identifier in identifiers)
        {
            _data.WritePicture(identifier);
        }
        return nodes;
    }

    /// <summary>
    /// The uploader writes its record once more right after UploadFinishedCallback, and under Mono
    /// two writes at once can leave the file empty, so the idle uploader writes it again here.
    /// </summary>
    private static List<ImageUploadModel> ReadRecord(string recordPath)
    {
        try
        {
            ImageUploader.GetInstance().SaveAllImageUploadTask2Local();
            return JsonConvert.DeserializeObject<List<ImageUploadModel>>(File.ReadAllText(recordPath));
        }
        catch (Exception ex) when (ex is IOException || ex is JsonException)
        {
            return null;
        }
    }

    [Fact]
    public void UploadedPicturesAreServedAtTheUrlsStoredOnTheirNodes()
    {
        string[] identifiers = { "up-1", "up-2", "up-3", "up-4" };
        List<NodeModel> nodes = StoreWithPictures(identifiers);
        // A known old token lets the test show that the server's new token replaced it.
        User.Instance.token = "old-token";

        Assert.True(WaitForUpload(uploader => uploader.UploadImages2Cloud(nodes)));

        List<NodeModel> stored = _repository.GetListByIdList(identifiers.ToList());
        Assert.Equal(4, stored.Count);
        foreach (NodeModel node in stored)
        {
            Assert.True(node.NodeImageUploaded);
            Assert.StartsWith(_data.ServerAddress, node.ContentImageUrl);
            string savePath = Path.Combine(_data.ImagesFolder, "download", node.Identifier + ".png");
            // Downloading from the stored URL and comparing with the node's own image file shows
            // the server kept the exact bytes. The saved copy must match them too.
            byte[] served = new ServerHelp().DownloadImage(node.ContentImageUrl, savePath);
            Assert.Equal(File.ReadAllBytes(ImageUtil.GetImageNodeResFile(node.Identifier)), served);
            Assert.Equal(served, File.ReadAllBytes(savePath));
        }
        Assert.False(string.IsNullOrEmpty(User.Instance.token));
        Assert.NotEqual("old-token", User.Instance.token);
        // No picture is left waiting once all four are done.
        Assert.Equal(0, _finishedStatus["waiting"]);
    }

    [Fact]
    public void APictureOverImageMaxSizeIsRecompressed()
    {
        List<NodeModel> nodes = StoreWithPictures("big");
        string path = ImageUtil.GetImageNodeResFile("big");
        // The PNG length is read first because the uploader rewrites this same file.
        long pngLength = new FileInfo(path).Length;

        Assert.True(WaitForUpload(uploader => uploader.UploadImages2Cloud(nodes)));

        byte[] sent = File.ReadAllBytes(path);
        // 0xFF 0xD8 is the JPEG start marker, so the rewritten file is JPEG and smaller than the
        // noisy PNG.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, sent.Take(2));
        Assert.True(sent.Length < pngLength);
    }

    [Fact]
    public void PicturesFailedWhileTheServerIsDownAreRecordedAndContinuedLater()
    {
        string[] identifiers = { "down-1", "down-2" };
        List<NodeModel> nodes = StoreWithPictures(identifiers);
        // Stopping the server makes every try fail. It is restarted in finally so later tests in
        // the collection still find it.
        _data.StopServer();
        try
        {
            Assert.True(WaitForUpload(uploader => uploader.UploadImages2Cloud(nodes)));
        }
        finally
        {
            _data.StartServer();
        }

        Assert.All(_repository.GetListByIdList(identifiers.ToList()), node => Assert.False(node.NodeImageUploaded));
        // Six failures are two pictures times three tries each.
        Assert.Equal(6, _finishedStatus["failed"]);
        // Each failed try lists the picture once more in the record: three tries, then no more.
        string recordPath = Path.Combine(Path.GetDirectoryName(_data.ImagesFolder), "imageUploadRecord.txt");
        List<ImageUploadModel> record = null;
        // Keeps reading the record, for up to ten seconds, until it parses.
        Assert.True(SpinWait.SpinUntil(() => (record = ReadRecord(recordPath)) != null, TimeSpan.FromSeconds(10)));
        foreach (string identifier in identifiers)
        {
            List<ImageUploadModel> tries = record.FindAll(p => p.Identifier == identifier);
            Assert.Equal(3, tries.Count);
            Assert.All(tries, p => Assert.Equal(3, p.FailedTimes));
        }

        // A read of the record that meets the uploader's own last write fails, and leaves the call to
        // be made again.
        bool continued = false;
        for (int attempt = 0; attempt < 3 && !continued; attempt++)
        {
            continued = WaitForUpload(uploader => uploader.ContinueUploadImagesRecorded(), 10);
        }
        Assert.True(continued);

        // With the server back, the recorded pictures upload and both nodes end up marked as
        // uploaded.
        Assert.All(_repository.GetListByIdList(identifiers.ToList()), node => Assert.True(node.NodeImageUploaded));
    }

    [Fact]
    public void DownloadOfAnUnknownPictureGivesNull()
    {
        string savePath = Path.Combine(_data.ImagesFolder, "unknown.png");

        Assert.Null(new ServerHelp().DownloadImage(_data.ServerAddress + "image/unknown.png", savePath));
        // A failed download also leaves no file at the save path.
        Assert.False(File.Exists(savePath));
    }
}
