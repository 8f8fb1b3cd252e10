/*
 * Treats two MapModels as the same file only when Identifier, Name and UploadTime all match;
 * hashing on Identifier alone stays consistent, since equal models share it.
 */
using Business.BusinessModel;
using System.Collections.Generic;

namespace MindNetCommon.Helper
{
    public class FileCompare :  IEqualityComparer<MapModel>
    {
        public bool Equals(MapModel x, MapModel y)
        {
            return x.Identifier == y.Identifier && x.Name == y.Name && x.UploadTime == y.UploadTime;
        }

        public int GetHashCode(MapModel obj)
        {
            if (obj == null || obj.Identifier == null)
            {
                return 0;
            }
            return obj.Identifier.GetHashCode();
        }
    }
}
