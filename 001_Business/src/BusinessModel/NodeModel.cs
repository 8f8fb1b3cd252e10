using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Common;

namespace Business.BusinessModel
{
    /// <summary>
    /// 节点模型
    /// </summary>
    public class NodeModel
    {
        public string Identifier { get; set; }
        public string ParentIdentifier { get; set; }
        public string MapIdentifier { get; set; }
        /// <summary>
        /// 节点所属表单
        /// </summary>
        public MapModel MapModel { get; set; }
        public ObservableCollection<NodeModel> ChildNodeModels { get; set; }
        /// <summary>
        /// 节点图片在云端的地址
        /// </summary>
        public string ContentImageUrl { get; set; }
        public bool NodeImageUploaded { get; set; }
        /// <summary>
        /// 图片复制自哪个节点
        /// </summary>
        public string SourceImageID { get; set; }
        /// <summary>
        /// 图片的宽 (Key) 和高 (Value)
        /// </summary>
        public KeyValuePair<int, int> ImageSize { get; set; }
        public string ModifyTime { get; set; }

        public NodeModel()
        {
            ChildNodeModels = new ObservableCollection<NodeModel>();
        }

        /// <summary>
        /// 获取该节点及其所有子孙节点，父节点在前
        /// </summary>
        public ObservableCollection<NodeModel> GetAllNodes()
        {
            ObservableCollection<NodeModel> nodes = new ObservableCollection<NodeModel> { this };
            foreach (NodeModel child in ChildNodeModels)
            {
                foreach (NodeModel node in child.GetAllNodes())
                {
                    nodes.Add(node);
                }
            }
            return nodes;
        }

        /// <summary>
        /// 子孙节点数
        /// </summary>
        public int GetChildsCount()
        {
            return GetAllNodes().Count - 1;
        }

        /// <summary>
        /// A node whose picture came from SourceImageID and has no file of its own gets a copy of
        /// that file, named by its own identifier; the whole subtree is handled.
        /// </summary>
        public void SaveCopyImage()
        {
            if (!string.IsNullOrEmpty(SourceImageID) && ImageUtil.GetImageNodeResFile(Identifier) == null)
            {
                string sourceFile = ImageUtil.GetImageNodeResFile(SourceImageID);
                if (sourceFile != null)
                {
                    File.Copy(sourceFile, Path.Combine(Path.GetDirectoryName(sourceFile), Identifier + Path.GetExtension(sourceFile)));
                }
            }
            foreach (NodeModel child in ChildNodeModels)
            {
                child.SaveCopyImage();
            }
        }
    }
}
