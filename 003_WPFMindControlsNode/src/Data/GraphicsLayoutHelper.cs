using System;
using System.IO;

namespace WPFMindControls.Data
{
    public static class GraphicsLayoutHelper
    {
        public static class Util
        {
            /// <summary>
            /// 节点图片的保存路径, in the images folder where MindImageNode.SaveImage writes.
            /// </summary>
            public static string CreateImageResPath(string identifier)
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MindNetAPP", "MindNet", "1.0.0.0", "Images", identifier + ".png");
            }
        }
    }
}
