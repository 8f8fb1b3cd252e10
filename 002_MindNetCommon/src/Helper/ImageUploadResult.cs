/*
 * Server reply to an image upload, deserialized by ImageUploadTask, which reads state, token and
 * imageNameMap.
 */
using System.Collections.Generic;

namespace MindNetCommon.Helper
{
    public class ImageUploadResult
    {
        public List<string> imageUrl { get; set; }
        public string state { get; set; }
        public string userId { get; set; }
        public Dictionary<string, string> imageNameMap { get; set; }
        public string token { get; set; }
    }
}
