/*
 * Queues node images for upload to the cloud, sends them in small batches, writes each result back
 * to the local SQLite node rows, and keeps a JSON record of unfinished work so it can be resumed.
 * UploadImages2Cloud filters nodes, shrinks oversized files and puts new entries at the front of
 * the pending queue, then starts a batch if the pool has room. Each batch's callback, under the
 * shared lock, counts failures, re-queues images that have failed fewer than three times, saves
 * successes and removes itself from the pool. That removal raises CollectionChanged, which starts
 * the next batch. The queue, the pool and the failed list are shared state guarded by one lock
 * object, and changes to them end with the record being rewritten.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Business;
using Business.BusinessModel;
using Business.BusinessModel.Repository;
using Infrastucture;
using Infrastucture.EventNames;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using DAL;
using Common;

namespace MindNetCommon.Helper
{
    public class ImageUploader
    {
        /// <summary>
        /// Root folder of the upload record; GetImageUploadRecordPath appends either the file name
        /// alone or an account folder plus the file name.
        /// </summary>
        private static readonly string _basePath = ImageUtil.DataFolder + "\\";

        private static ImageUploader instance = null;
        /// <summary>
        /// Set only after ContinueUploadImagesRecorded has read the record without an IOException;
        /// once set, later calls return at once, and after a failed read another call tries again.
        /// </summary>
        private bool uploadContinued;

        public delegate void UploadFinished();

        /// <summary>
        /// Invoked by StartNewUploadingTask once the pool is empty after refilling, that is, when
        /// nothing is running and nothing is queued.
        /// </summary>
        public UploadFinished UploadFinishedCallback { get; set; }
        /// <summary>
        /// A missing setting converts to 0. The value is the byte limit for resizing.
        /// </summary>
        private readonly long ImageMaxSize = Convert.ToInt32(ConfigurationManager.AppSettings["ImageMaxSize"]);
        /// <summary>
        /// Pending images, taken from index 0. UploadImages2Cloud inserts at index 0, so newly
        /// requested images go before older ones, while re-queued failures are appended at the end.
        /// </summary>
        private readonly List<ImageUploadModel> ImageUploadModels = new List<ImageUploadModel>();
        /// <summary>
        /// Every image of a failed batch is added here, including those that are re-queued. An
        /// entry leaves only when an image with the same Identifier later succeeds. Its count is
        /// published as "failed" and its entries are written to the record.
        /// </summary>
        private readonly List<ImageUploadModel> FailedImageUploadModels = new List<ImageUploadModel>();

        /// <summary>
        /// Running batches; removing one raises CollectionChanged, which is how the next batch gets
        /// started.
        /// </summary>
        private readonly ObservableCollection<ImageUploadTask> UploadingTaskPool = new ObservableCollection<ImageUploadTask>();

        /// <summary>
        /// With one task of at most three images, no more than three images are in flight at a
        /// time.
        /// </summary>
        private readonly int MaxUploadTaskCount = 1;
        private readonly int ImageCountPerTask = 3;
        /// <summary>
        /// This is the most failed tries of one image before it is no longer re-queued.
        /// </summary>
        private readonly int MaxFailedTimes = 3;

        /// <summary>
        /// Guards the queue, the failed list and the pool. C# locks are reentrant, so
        /// GetImageUploadTask can lock again while the callback already holds this lock on the same
        /// thread.
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// The CollectionChanged handler is attached before any task can be added, so the very
        /// first removal already triggers the next batch.
        /// </summary>
        private ImageUploader()
        {
            UploadingTaskPool.CollectionChanged += UploadingTaskPool_CollectionChanged;
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<LoginNotify>().Subscribe(GetUserInformation);
        }
        /// <summary>
        /// Creates the instance on the first call, without locking, and returns that same instance
        /// afterwards.
        /// </summary>
        public static ImageUploader GetInstance()
        {
            if (instance == null)
            {
                instance = new ImageUploader();
            }
            return instance;
        }
        /// <summary>
        /// Runs on each LoginNotify. It reads isOnline only when a token exists and discards the
        /// value; the state argument is not used.
        /// </summary>
        private void GetUserInformation(bool state)
        {
            if (!string.IsNullOrEmpty(User.Instance.token))
            {
                _ = User.Instance.isOnline;
            }
        }
        /// <summary>
        /// 获取要上传图片的任务（3张图片）
        /// </summary>
        /// <returns></returns>
        private ImageUploadTask GetImageUploadTask()
        {
            // An empty queue gives null, which ends the fill loop in StartNewUploadingTask.
            if (ImageUploadModels.Count == 0)
            {
                return null;
            }
            lock (locker)
            {

                ImageUploadTask UploadTask = new ImageUploadTask();
                int index = 0;
                // Takes from index 0 until three images are taken or the queue runs out; with five
                // queued, the task gets the first three and two stay.
                while (ImageUploadModels.Count > 0)
                {
                    ImageUploadModel imageUploadModel = ImageUploadModels[0];
                    UploadTask.UploadImages.Add(imageUploadModel);
                    ImageUploadModels.Remove(imageUploadModel);
                    if (++index >= ImageCountPerTask)
                    {
                        break;
                    }
                }

                // Runs when the task reports its result; either list may be null or empty.
                UploadTask.ImageUploadCallback = (List<ImageUploadModel> successImages, List<ImageUploadModel> failedImages) =>
                {
                    // The whole callback holds the lock, so the queue and the pool are never changed
                    // by it and by UploadImages2Cloud at once.
                    lock (locker)
                    {
                        if (failedImages != null && failedImages.Count > 0)
                        {
                            // Counts are raised before filtering, so an image failing for the
                            // third time reaches FailedTimes 3 and is dropped from the queue,
                            // while one at 1 or 2 goes to the end of it.
                            UpdateErrorInfo(failedImages);
                            this.ImageUploadModels.AddRange(failedImages.FindAll(p => p.FailedTimes < MaxFailedTimes));
                            this.FailedImageUploadModels.AddRange(failedImages);
                        }
                        if (successImages != null && successImages.Count > 0)
                        {
                            // Writes the uploaded URL and the uploaded flag to the matching node
                            // rows before the pool changes.
                            UpdateImageInfo(successImages);
                            // A picture that failed before and has now been uploaded is no longer failed.
                            this.FailedImageUploadModels.RemoveAll(p => successImages.Exists(s => s.Identifier.Equals(p.Identifier)));
                        }
                        // This removal runs StartNewUploadingTask synchronously through
                        // CollectionChanged, still inside this lock.
                        this.UploadingTaskPool.Remove(UploadTask);
                    }
                };

                return UploadTask;
            }
        }
        /// <summary>
        /// Called only from the pool's Remove notification.
        /// </summary>
        private void StartNewUploadingTask()
        {
            // Waiting is counted before refilling: the queue plus the images of batches still in
            // the pool. With four queued and the finished task already removed, "waiting" is 4,
            // even though the next batch then takes three of them.
            int waitTaskCount = ImageUploadModels.Count;
            foreach (ImageUploadTask item in UploadingTaskPool)
            {
                waitTaskCount += item.UploadImages.Count;
            }
            while (UploadingTaskPool.Count < MaxUploadTaskCount)
            {
                //从等待队列里获取要上传的任务
                ImageUploadTask UploadTask = GetImageUploadTask();
                if (UploadTask == null)
                {
                    break;
                }
                UploadingTaskPool.Add(UploadTask);
                UploadTask.StartUpload();
            }
            Dictionary<string, int> UploadingStatusNumbers = new Dictionary<string, int>()
            {
                { "waiting", waitTaskCount },
                { "failed", this.FailedImageUploadModels.Count }
            };
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<ImageUploadingStatusEvent>().Publish(UploadingStatusNumbers);
            // An empty pool after the loop means GetImageUploadTask found nothing to start, so the
            // success event gets the same counts and the callback lets the tree view refresh.
            if (UploadingTaskPool.Count == 0)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<ImageUploadSuccessStatusEvent>().Publish(UploadingStatusNumbers);
                //回调通知目录树界面刷新
                UploadFinishedCallback?.Invoke();
            }
            // Rewrites the record after each finished batch, so a restart resumes from the current
            // lists.
            SaveAllImageUploadTask2Local();
        }

        private void UploadingTaskPool_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                StartNewUploadingTask();
            }
        }

        /// <summary>
        /// Loads the node rows by identifier, copies each matching ImagrUrl into ContentImageUrl,
        /// sets NodeImageUploaded and saves all rows together; identifiers with no row are ignored.
        /// </summary>
        private void UpdateImageInfo(List<ImageUploadModel> imageUploadModels)
        {
            if (imageUploadModels == null || imageUploadModels.Count == 0)
            {
                return;
            }
            List<string> ids = new List<string>();
            foreach (ImageUploadModel item in imageUploadModels)
            {
                ids.Add(item.Identifier);
            }
            NodeRepository repository = new NodeRepository(DatabaseType.SqliteDatabase);
            var nodeModels = repository.GetListByIdList(ids);
            foreach (var item in nodeModels)
            {
                ImageUploadModel uploadedImage = imageUploadModels.Find(p => p.Identifier.Equals(item.Identifier));
                if (uploadedImage != null)
                {
                    item.ContentImageUrl = uploadedImage.ImagrUrl;
                    item.NodeImageUploaded = true;
                }
            }
            repository.SaveToDatabase(nodeModels);
        }
        private void UpdateErrorInfo(List<ImageUploadModel> imageUploadModels)
        {
            // Increments in place on the same objects that are then re-queued and stored in the
            // failed list, so the count travels with the image.
            imageUploadModels.ForEach(p => p.FailedTimes++);
        }
        /// <summary>
        /// 上传节点图片至云端
        /// </summary>
        /// <param name="nodeModels"></param>
        public void UploadImages2Cloud(List<NodeModel> nodeModels)
        {
            if (nodeModels == null || nodeModels.Count == 0)
            {
                return;
            }
            List<string> ids = new List<string>();
            foreach (NodeModel item in nodeModels)
            {
                ids.Add(item.Identifier);
            }
            // Reads the current rows from SQLite instead of using the passed models, so a node
            // already marked uploaded is skipped.
            foreach (var node in (new NodeRepository(DatabaseType.SqliteDatabase)).GetListByIdList(ids))
            {
                if (node.NodeImageUploaded == true)
                {
                    continue;
                }
                // Nodes without a local image path are skipped.
                string imagePath = ImageUtil.GetImageNodeResFile(node.Identifier);
                if (string.IsNullOrEmpty(imagePath) == true)
                {
                    continue;
                }
                FileInfo fileInfo = new FileInfo(imagePath);
                if (fileInfo == null)
                {
                    continue;
                }
                // Resizing runs before queuing, and outside the lock, so the file that is later
                // uploaded is the shrunk one.
                ResizeNodeImageIfNeed(fileInfo, imagePath);
                lock (locker)
                {
                    // Deduplicates by Identifier: an older pending entry is dropped and a new
                    // model is put at the front, so each node is in the pending queue at most
                    // once.
                    ImageUploadModel exist = ImageUploadModels.FirstOrDefault(p => p.Identifier.Equals(node.Identifier));
                    if (exist != null)
                    {
                        ImageUploadModels.Remove(exist);
                    }
                    exist = new ImageUploadModel(node.Identifier, imagePath);
                    ImageUploadModels.Insert(0, exist);
                }
            }
            // With nothing queued, no batch is started, but the record is still rewritten from the
            // current lists.
            if (ImageUploadModels.Count == 0)
            {
                SaveAllImageUploadTask2Local();
                return;
            }
            // Here "waiting" counts only the queue, and "failed" is published as 0.
            Dictionary<string, int> UploadingStatusNumbers = new Dictionary<string, int>()
            {
                { "waiting", ImageUploadModels.Count },
                { "failed", 0 },
            };
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<ImageUploadingStatusEvent>().Publish(UploadingStatusNumbers);

            lock (locker)
            {
                // At most one batch is started here; while a batch runs, queued images wait for
                // its callback.
                if (UploadingTaskPool.Count < MaxUploadTaskCount)
                {
                    ImageUploadTask UploadTask = GetImageUploadTask();
                    if (UploadTask != null)
                    {
                        UploadingTaskPool.Add(UploadTask);
                        UploadTask.StartUpload();
                    }
                }
            }
            SaveAllImageUploadTask2Local();
        }

        private string GetImageUploadRecordPath()
        {
            // The account is trimmed first. An empty, null or "guest" account uses the base
            // folder; any other account gets its own subfolder, so " user1 " gives _basePath +
            // "user1\\imageUploadRecord.txt".
            string RecordPath = string.Empty;
            string fileName = "imageUploadRecord.txt";
            string account = UserAccount.Account;
            if (!string.IsNullOrEmpty(account = account?.Trim()))
            {
                // 如果是游客模式，则保存在游客目录；否则保存在登录账户对应目录下。
                if (account == "guest")
                {
                    RecordPath = _basePath + fileName;
                }
                else
                {
                    RecordPath = _basePath + account + "\\" + fileName;
                }
            }
            else
            {
                RecordPath = _basePath + fileName;
            }

            return RecordPath;
        }
        /// <summary>
        /// 保存节点图片上传信息至本地
        /// </summary>
        public void SaveAllImageUploadTask2Local()
        {
            try
            {
                // The record covers the queue first, then the images of running batches, then the
                // failed list.
                List<ImageUploadModel> allImageUploadTaskList = new List<ImageUploadModel>();
                allImageUploadTaskList.AddRange(ImageUploadModels);
                foreach (ImageUploadTask imageUploadTask in UploadingTaskPool)
                {
                    allImageUploadTaskList.AddRange(imageUploadTask.UploadImages);
                }
                allImageUploadTaskList.AddRange(FailedImageUploadModels);
                string jsonStr = JsonConvert.SerializeObject(allImageUploadTaskList);
                // Overwrites the whole file each time; any exception, such as a missing account
                // folder, is reported through SendMessageEvent instead of thrown.
                File.WriteAllText(GetImageUploadRecordPath(), jsonStr);
            }
            catch (Exception ex)
            {
                TrackedMessage track = new TrackedMessage("保存待保存节点图片信息至本地时出错！", MessageType.MessageSystemSignal, ex);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>().Publish(track);
            }
        }
        /// <summary>
        /// 从本地加载未上传图片信息进行继续上传
        /// </summary>
        public void ContinueUploadImagesRecorded()
        {
            if (uploadContinued)
            {
                return;
            }
            // Runs on a thread-pool thread, so the resume, including UploadImages2Cloud and any
            // resizing, happens off the caller's thread.
            Task.Run(() =>
            {
                string fullFileName = GetImageUploadRecordPath();
                try
                {
                    string jsonStr = string.Empty;
                    // A missing file raises FileNotFoundException, which is an IOException, so it
                    // is reported below and uploadContinued stays false.
                    using (StreamReader sr = new StreamReader(fullFileName))
                    {
                        jsonStr = sr.ReadToEnd();
                    }
                    if (!string.IsNullOrEmpty(jsonStr))
                    {
                        List<ImageUploadModel> imageUploadModels = JsonConvert.DeserializeObject<List<ImageUploadModel>>(jsonStr);
                        if (imageUploadModels != null && imageUploadModels.Count > 0)
                        {
                            List<string> ids = new List<string>();
                            foreach (ImageUploadModel item in imageUploadModels)
                            {
                                ids.Add(item.Identifier);
                            }
                            NodeRepository repository = new NodeRepository(DatabaseType.SqliteDatabase);
                            List<NodeModel> nodeModels = repository.GetListByIdList(ids);
                            // Re-submits through UploadImages2Cloud, which skips nodes already
                            // uploaded and re-creates their queue entries.
                            UploadImages2Cloud(nodeModels);
                        }
                    }
                    uploadContinued = true;
                }
                catch (IOException ex)
                {
                    TrackedMessage track = new TrackedMessage("读取本地待保存节点图片信息时出错！", MessageType.MessageSystemSignal, ex);
                    EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>().Publish(track);
                }
            });
        }
        /// <summary>
        /// 根据上传文件大小决定是否压缩之
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="imagePath"></param>
        private void ResizeNodeImageIfNeed(FileInfo fileInfo, string imagePath)
        {
            if (fileInfo.Length > ImageMaxSize)
            {
                // Quality is an integer percent from ImageMaxSize*100/Length, always below 100 in
                // this branch. A limit of 500000 and a 2000000-byte file give 25, and the file is
                // re-encoded as JPEG at that quality whatever its original format.
                long quality = ImageMaxSize * 100 / fileInfo.Length;
                byte[] newBuffer;
                // The Bitmap is disposed before the write because GDI+ keeps a file locked while a
                // Bitmap loaded from its path is alive.
                using (Bitmap bitmap = new Bitmap(imagePath))
                {
                    newBuffer = CompressImage(bitmap, quality);
                }
                try
                {
                    // If CompressImage returned null, WriteAllBytes throws here; the original file
                    // stays as it was and the error is reported.
                    File.WriteAllBytes(imagePath, newBuffer);
                }
                catch (Exception ex)
                {
                    TrackedMessage track = new TrackedMessage("上传图片前压缩图片后覆盖本地图片时出错", MessageType.MessageSystemSignal, ex);
                    EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>().Publish(track);
                }
            }
        }
        /// <summary>
        /// 压缩图片流
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="quality"></param>
        /// <returns></returns>
        private byte[] CompressImage(Bitmap bitmap, long quality)
        {
            try
            {
                using (Bitmap newBitmap = new Bitmap(bitmap))
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        EncoderParameter encoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                        // Uses the installed JPEG encoder, with quality as the only encoder
                        // parameter.
                        ImageCodecInfo imageCodecInfo = ImageCodecInfo.GetImageEncoders().FirstOrDefault(o => o.FormatID == ImageFormat.Jpeg.Guid);
                        EncoderParameters encoderParameters = new EncoderParameters(1);
                        encoderParameters.Param[0] = encoderParameter;
                        newBitmap.Save(memoryStream, imageCodecInfo, encoderParameters);
                        return memoryStream.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported, and the caller receives null.
                TrackedMessage track = new TrackedMessage("压缩Bitmap时出错！", MessageType.MessageSystemSignal, ex);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>().Publish(track);
            }
            return null;
        }
    }
}
