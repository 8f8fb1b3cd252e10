using System;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

/// <summary>
/// Points the application's data folder (through XDG_CONFIG_HOME, which Mono reads) at a temporary
/// folder, and starts the image server stand-in where the test settings point.
/// </summary>
public class LocalData : IDisposable
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), "mindmap-tests-" + Guid.NewGuid().ToString("N"));
    private ImageServer.ImageServer _server;
    public readonly string ImagesFolder;
    public readonly string ServerAddress = ConfigurationManager.AppSettings["ImageServerUrl"];

    public LocalData()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _root);
        ImagesFolder = Path.Combine(_root, "MindNetAPP", "MindNet", "1.0.0.0", "Images");
        Directory.CreateDirectory(ImagesFolder);
        StartServer();
    }

    /// <summary>
    /// Starts the image server stand-in at the address that the image server setting names.
    /// </summary>
    public void StartServer()
    {
        _server = new ImageServer.ImageServer(ServerAddress);
        _server.Start();
    }

    public void StopServer()
    {
        _server.Stop();
    }

    /// <summary>
    /// Writes a noisy PNG picture as the image file of the node.
    /// </summary>
    public string WritePicture(string identifier, int size = 40)
    {
        string path = Path.Combine(ImagesFolder, identifier + ".png");
        Random random = new Random(size);
        using (Bitmap bitmap = new Bitmap(size, size))
        {
            for (int x = 0; x < size; x++)
                for (int y = 0; y < size; y++)
                    bitmap.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
            bitmap.Save(path, ImageFormat.Png);
        }
        return path;
    }

    public void Dispose()
    {
        _server.Stop();
        Directory.Delete(_root, true);
    }
}

[CollectionDefinition("LocalData")]
public class LocalDataCollection : ICollectionFixture<LocalData>
{
}
