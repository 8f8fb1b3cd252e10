using System;
using System.IO;
using System.Linq;

namespace Common
{
    public static class ImageUtil
    {
        /// <summary>
        /// 本地数据目录: the database, the upload record and the images folder live here.
        /// </summary>
        public static string DataFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MindNetAPP", "MindNet", "1.0.0.0"); }
        }

        /// <summary>
        /// 节点图片目录, where MindImageNode.SaveImage writes.
        /// </summary>
        public static string ImagesFolder
        {
            get { return Path.Combine(DataFolder, "Images"); }
        }

        /// <summary>
        /// 获取节点图片文件：the file in the images folder whose name holds the identifier, or null.
        /// </summary>
        public static string GetImageNodeResFile(string identifier)
        {
            string imagePath = ImagesFolder;
            if (string.IsNullOrEmpty(identifier) || !Directory.Exists(imagePath))
            {
                return null;
            }
            return Directory.GetFiles(imagePath).FirstOrDefault(p => Path.GetFileName(p).Contains(identifier));
        }
    }
}
