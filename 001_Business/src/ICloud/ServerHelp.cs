using System.IO;
using System.Net;

namespace Business.ICloud
{
    public class ServerHelp
    {
        /// <summary>
        /// 下载图片: returns the bytes and keeps them in savePath, or null when the download fails.
        /// </summary>
        public byte[] DownloadImage(string url, string savePath)
        {
            try
            {
                byte[] bytes;
                using (WebClient client = new WebClient())
                {
                    bytes = client.DownloadData(url);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(savePath));
                File.WriteAllBytes(savePath, bytes);
                return bytes;
            }
            catch (WebException)
            {
                return null;
            }
        }
    }
}
