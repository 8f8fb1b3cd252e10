using System.Collections.Generic;

namespace MindNetCommon.Helper
{
    /// <summary>
    /// Called when a batch has been tried, with the images the server named and the others.
    /// </summary>
    public delegate void ImageUploadCallback(List<ImageUploadModel> success, List<ImageUploadModel> failed);
}
