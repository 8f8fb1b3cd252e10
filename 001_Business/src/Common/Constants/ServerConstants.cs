namespace Common.Constants
{
    public static class ServerConstants
    {
        /// <summary>
        /// The appSetting that holds the image server's address, such as http://127.0.0.1:8090/.
        /// </summary>
        public const string ImageServerSetting = "ImageServerUrl";
        public const string UploadImagePath = "image/upload";
    }
}
