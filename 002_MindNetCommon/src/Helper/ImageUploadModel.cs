/*
 * Carries one image through an upload: the caller sets Identifier and local ImagePath, and
 * ImageUploadTask fills ImagrUrl when the server's reply lists the file name.
 */
namespace MindNetCommon.Helper
{
    public class ImageUploadModel
    {
        public string Identifier { get; set; }
        public string ImagePath { get; set; }
        public string ImagrUrl { get; set; }

        // 上传七牛云上传失败次数
        public int FailedTimes { get; set; }

        public ImageUploadModel()
        {
        }

        public ImageUploadModel(string identifier, string imagePath)
        {
            Identifier = identifier;
            ImagePath = imagePath;
        }
    }
}
