/*
 * Pairs a node identifier with the local file path read for upload.
 */
namespace Business.JsonData
{
    /// <summary>
    /// 待上传的节点图片
    /// </summary>
    public class ImageRecord
    {
        public string identifier { get; set; }
        public string imagePath { get; set; }
    }
}
