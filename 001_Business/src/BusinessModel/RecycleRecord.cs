/*
 * Describes one deleted entry by its identifier, name and a RecycleRecordType, built from either a
 * map model or a workspace model. It also offers a helper that checks whether two record lists
 * name the same identifiers.
 */
using Business.Enum;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Business.BusinessModel
{
    /// <summary>
    /// 每个删除记录项
    /// </summary>
    public class RecycleRecord
    {
        public string identifier { get; set; }
        public string name { get; set; }

        public RecycleRecordType type { get; set; }
        public RecycleRecord() { }
        public RecycleRecord(MapModel source)
        {
            this.identifier = source.Identifier;
            // A Folder maps to Group and an Item maps to File. Any other file type leaves type at
            // its default.
            if (source.FileType == MMMapType.Folder)
            {
                this.type = RecycleRecordType.Group;

            }
            else if (source.FileType == MMMapType.Item)
            {
                this.type = RecycleRecordType.File;
            }
            this.name = source.Name;

        }
        public RecycleRecord(WorkSpaceModel source)
        {
            this.identifier = source.identifier;
            this.type = RecycleRecordType.Project;
            this.name = source.name;
        }
        /// <summary>
        /// 如果两个Record数组数量相同且list1的每项都存在于list2中，则返回为true
        /// </summary>
        /// <param name="list1"></param>
        /// <param name="list2"></param>
        /// <returns></returns>
        public static bool CompairRecordList(List<RecycleRecord> list1, List<RecycleRecord> list2)
        {
            // Only identifiers are compared, with ordinal string equality, and duplicates are not
            // counted: list1 [a, a] against list2 [a, b] has equal counts and every item of list1
            // is found, so the result is true. Two empty lists also give true, while a null
            // identifier in list1 throws.
            if (list1 == null || list2 == null || list1.Count != list2.Count)
                return false;
            foreach (var item in list1)
            {
                bool isExist = false;
                foreach (var item2 in list2)
                {
                    if (item.identifier.Equals(item2.identifier))
                        isExist = true;
                }
                if (!isExist)
                    return false;
            }
            return true;
        }
    }

}
