/*
 * Keeps a WinForms TreeView in step with two dictionaries keyed by map identifier: one maps an
 * identifier to the TreeNode shown, the other to its MapModel. Subclasses build a node with
 * CreateNewNode, register it with AddNodeToTable and AddMap, then attach it with
 * AddNodeToTreeView. That last step finds the parent through the node dictionary, so a parent must
 * be registered before its children. Lookups, renaming, selection and removal all go through these
 * dictionaries, while CanDrag walks the dragged node's subtree to refuse drops onto itself or its
 * descendants.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Business.BusinessModel;
using System.Collections.Generic;
using System.Linq;
using Business.Enum;

namespace MindNetCommon.Helper
{
    public abstract class BaseTreeViewMgr
    {
        //public
        public int NormalTreeViewNodeImageIndex = 0;
        /// <summary>
        /// Both default fonts are the same 9-point regular face; CreateNewNode reads these public
        /// fields when it creates a node, so changing them affects only nodes created afterwards.
        /// </summary>
        public Font DefNormalNodeFont = new Font("微软雅黑", 9, System.Drawing.FontStyle.Regular);
        public Font DefFolderNodeFont = new Font("微软雅黑", 9, FontStyle.Regular);
        /// <summary>
        /// Folders keep index 1 whether selected or not, while items switch from index 0 to index 2
        /// when selected (see CreateNewNode).
        /// </summary>
        public int FolderTreeViewNodeImageIndex = 1;
        public int NormalTreeViewNodeClickImageIndex = 2;

        //private
        #region 字段
        private System.Collections.Generic.Dictionary<string, TreeNode> _nodesTable;
        /// <summary>
        /// Both tables are keyed by MapModel.Identifier but are filled by separate calls, so they
        /// can hold different keys; GetAllMapModels, GetMapModel(string) and IsContainMapModel read
        /// only this one.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, MapModel> _mapTable;
        #endregion

        #region 属性
        /// <summary>
        /// Set once by the constructor; only AddNodeToTreeView checks it for null, and the other
        /// members that touch the view use it directly.
        /// </summary>
        public TreeView TargetTreeView { get; private set; }
        #endregion

        // 初始化TreeView及节点字典表
        protected BaseTreeViewMgr(TreeView treeView)
        {
            this.TargetTreeView = treeView;
            _nodesTable = new Dictionary<string, TreeNode>();
            _mapTable = new Dictionary<string, MapModel>();
        }
        // 清空TreeView的相关对象
        #region 清空方法
        public void Clear()
        {
            // After this the tables are empty, so AddNodeToTreeView can attach children only after
            // their parents are registered again.
            TargetTreeView.Nodes.Clear();
            _nodesTable = new Dictionary<string, TreeNode>();
            _mapTable = new Dictionary<string, MapModel>();
        }
        #endregion
        // 创建节点
        protected TreeNode CreateNewNode(MapModel mapModel)
        {
            // A null model yields a null node, which AddNodeToTable and AddNodeToTreeView both
            // ignore.
            if (mapModel == null)
            {
                return null;
            }
            TreeNode newNode = new TreeNode(mapModel.Name);
            // Storing the model in Tag lets GetMapModel(TreeNode) and IsFolderNode recover it from
            // the node alone.
            newNode.Tag = mapModel;
            // A FileType other than Folder or Item leaves the TreeView's default images and font
            // on the node.
            if (mapModel.FileType == MMMapType.Folder)
            {
                newNode.ImageIndex = FolderTreeViewNodeImageIndex;
                newNode.SelectedImageIndex = FolderTreeViewNodeImageIndex;
                newNode.NodeFont = DefFolderNodeFont;
            }
            else if (mapModel.FileType == MMMapType.Item)
            {
                newNode.ImageIndex = NormalTreeViewNodeImageIndex;
                newNode.SelectedImageIndex = NormalTreeViewNodeClickImageIndex;
                newNode.NodeFont = DefNormalNodeFont;
            }
            return newNode;
        }
        // 向树节点字典表添加节点
        public void AddNodeToTable(string mapId, TreeNode node)
        {
            if (node == null)
            {
                return;
            }

            // Re-adding an id replaces the stored node, so the latest node for an identifier wins;
            // the previous node is not touched in the view.
            if (_nodesTable.ContainsKey(mapId) == false)
            {
                _nodesTable.Add(mapId, node);
            }
            else
            {
                _nodesTable[mapId] = node;
            }
        }
        // 树型结构添加MMMap
        protected void AddMap(MapModel map)
        {
            if (map == null)
            {
                return;
            }

            if (_mapTable.ContainsKey(map.Identifier) == false)
            {
                _mapTable.Add(map.Identifier, map);
            }
            else
            {
                _mapTable[map.Identifier] = map;
            }
        }
        // 向TreeView添加节点
        protected void AddNodeToTreeView(MapModel mapModel, TreeNode node)
        {
            if (TargetTreeView == null)
            {
                return;
            }
            if (mapModel == null)
            {
                return;
            }
            if (node == null)
            {
                return;
            }

            // A model without a parent becomes a root. Otherwise the parent's node must already be
            // in _nodesTable, or the node is quietly left out: an item added before its folder's
            // node was registered never appears.
            if (mapModel.ParentFileModel == null)
            {
                TargetTreeView.Nodes.Add(node);
            }
            else
            {
                string parentMapId = mapModel.ParentFileModel.Identifier;
                TreeNode parentNode = GetTreeNode(parentMapId);
                if (parentNode == null)
                {
                    return;
                }
                parentNode.Nodes.Add(node);
            }
        }
        // 根据pageId删除节点
        public void RemoveNode(string pageId)
        {
            // Only forgets the id in both tables; the TreeNode is not taken out of TargetTreeView
            // here.
            if (_nodesTable.ContainsKey(pageId))
            {
                _nodesTable.Remove(pageId);
            }
            if (_mapTable.ContainsKey(pageId))
            {
                _mapTable.Remove(pageId);
            }
        }
        // 根据TreeNode删除节点
        public void RemoveNode(TreeNode node)
        {
            // Matches by reference and stops at the first hit, so the dictionary is never
            // enumerated again after RemoveNode(string) changes it, which would throw
            // InvalidOperationException.
            foreach (string key in _nodesTable.Keys)
            {
                if (_nodesTable[key] == node)
                {
                    this.RemoveNode(key);
                    return;
                }
            }
        }
        // 重命名时，修改节点名称
        public void UpdateNodeText(MapModel mapModel)
        {
            // The model must be non-null; an id with no registered node is ignored.
            TreeNode node = GetTreeNode(mapModel.Identifier);
            if (node == null)
            {
                return;
            }
            node.Text = mapModel.Name;
        }
        // 根据ID获取MapModel
        public MapModel GetMapModel(string id)
        {
            // Scans the keys with string.Equals and returns null when none matches.
            foreach (string key in _mapTable.Keys)
            {
                if (key.Equals(id))
                {
                    return _mapTable[key];
                }
            }
            return null;
        }
        // 根据TreeNode获取MapModel
        public MapModel GetMapModel(TreeNode node)
        {
            if (node == null)
            {
                return null;
            }
            // Returns null for a null node, a null Tag or a Tag that is not a MapModel.
            if (node.Tag != null)
            {
                if (node.Tag is MapModel)
                {
                    return node.Tag as MapModel;
                }
            }
            return null;
        }
        // 根据ID 获取node
        public TreeNode GetTreeNode(string id)
        {
            if (_nodesTable.ContainsKey(id))
            {
                return _nodesTable[id];
            }
            return null;
        }
        // 获取当前TreeView选中节点
        public TreeNode GetCurrSelectNode()
        {
            return TargetTreeView.SelectedNode;
        }
        // 获取所有MapModel
        public List<MapModel> GetAllMapModels()
        {
            // Returns a new list, so changing it does not alter _mapTable.
            return _mapTable.Values.ToList();
        }
        // 设置选中节点
        public void SetSelectNode(string mapId)
        {
            // A null or empty id leaves the selection unchanged, while an unregistered id sets
            // SelectedNode to null and clears it.
            if (String.IsNullOrEmpty(mapId))
            {
                return;
            }
            TargetTreeView.SelectedNode = GetTreeNode(mapId);
        }
        // 判断节点是不是文件夹类型
        public bool IsFolderNode(TreeNode node)
        {
            // Reads the node's Tag, not the tables, so it works for any node made by
            // CreateNewNode.
            MapModel mapModel = GetMapModel(node);
            if (mapModel == null)
            {
                return false;
            }
            if (mapModel.FileType == MMMapType.Folder)
            {
                return true;
            }
            return false;
        }
        // 判断TreeNode是否拖动到自己或者自己的子节点上
        public bool CanDrag(TreeNode dragNode, TreeNode targetNode)
        {
            // 如果拖动的节点是同一个，则返回
            if (dragNode == targetNode)
            {
                return false;
            }
            // 如果包含，则判定不能拖动
            if (isContains(dragNode, targetNode))
            {
                return false;
            }
            return true;
        }
        // 拖动的节点结构中是否包含这个节点
        private bool isContains(TreeNode dragNode, TreeNode targetNode)
        {
            // Depth-first search: direct children are checked first, then each child's subtree.
            // For Folder A containing Folder B containing Item C, dragging A onto C returns true
            // here and CanDrag refuses the drop.
            if (dragNode.Nodes.Contains(targetNode))
            {
                return true;
            }
            foreach (TreeNode node in dragNode.Nodes)
            {
                if (isContains(node, targetNode))
                {
                    return true;
                }
            }
            return false;
        }
        // 是否包含这个点
        private bool IsContainMapModel(string id)
        {
            return _mapTable.ContainsKey(id);
        }
        /// <summary>
        /// A null model counts as not contained.
        /// </summary>
        protected bool IsContainMapModel(MapModel model)
        {
            if (model == null)
            {
                return false;
            }
            return IsContainMapModel(model.Identifier);
        }
    }
}
