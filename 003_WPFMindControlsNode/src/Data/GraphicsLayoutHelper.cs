using System.IO;
using Common;

namespace WPFMindControls.Data
{
    public static class GraphicsLayoutHelper
    {
        public static class Util
        {
            /// <summary>
            /// 节点图片的保存路径, in the images folder where ImageUtil looks for it.
            /// </summary>
            public static string CreateImageResPath(string identifier)
            {
                return Path.Combine(ImageUtil.ImagesFolder, identifier + ".png");
            }
        }
    }
}
