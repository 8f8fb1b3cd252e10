/*
 * Loads a node's picture on a worker thread: first the cached file that ImageUtil finds for the
 * node's identifier, else a download of ContentImageUrl saved to the path GraphicsLayoutHelper
 * gives. The bytes are decoded into a frozen bitmap and passed, with where they came from, to the
 * callback, which runs on that worker thread.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Business.BusinessModel;
using Business.ICloud;
using Common;

namespace WPFMindControls.Data
{
    public enum ImageLoadType
    {
        Cache,
        Download
    }

    public class ImageLoader
    {
        private static readonly ImageLoader instance = new ImageLoader();

        public static ImageLoader GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// On a worker thread: the node's cached picture file, else the picture downloaded from
        /// ContentImageUrl into that file. The callback gets a frozen bitmap, or null.
        /// </summary>
        public void LoadImage4NodeModel(NodeModel nodeModel, Action<NodeModel, BitmapImage, ImageLoadType> callback)
        {
            Task.Run(() =>
            {
                // This stays Cache when there is neither a file nor a URL, so a null bitmap with
                // Cache means nothing was found.
                ImageLoadType loadType = ImageLoadType.Cache;
                string imageFile = ImageUtil.GetImageNodeResFile(nodeModel.Identifier);
                byte[] bytes = imageFile == null ? null : File.ReadAllBytes(imageFile);
                if (bytes == null && !string.IsNullOrEmpty(nodeModel.ContentImageUrl))
                {
                    loadType = ImageLoadType.Download;
                    // The download also writes the file that the next load will find, and a web
                    // failure gives null.
                    bytes = new ServerHelp().DownloadImage(nodeModel.ContentImageUrl, GraphicsLayoutHelper.Util.CreateImageResPath(nodeModel.Identifier));
                }
                BitmapImage bitmap = null;
                if (bytes != null)
                {
                    // Bytes that do not decode give null, as a missing picture does.
                    try
                    {
                        bitmap = new BitmapImage();
                        bitmap.BeginInit();
                        // OnLoad reads the whole stream in EndInit, so the bitmap no longer needs
                        // the stream afterwards.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.StreamSource = new MemoryStream(bytes);
                        bitmap.EndInit();
                        // Once frozen, the bitmap built on the worker thread can be used on the UI
                        // thread.
                        bitmap.Freeze();
                    }
                    catch
                    {
                        bitmap = null;
                    }
                }
                callback(nodeModel, bitmap, loadType);
            });
        }
    }
}
