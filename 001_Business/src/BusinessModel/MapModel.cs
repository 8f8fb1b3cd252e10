/*
 * Represents one file in a tree of maps: each map can hold a root NodeModel and a collection of
 * child maps, and raises PropertyChanged when a property actually changes value. Setting
 * WorkSpaceIdentifier or WorkSpaceModel pushes the same value down through every child map
 * recursively. Setting ModifyTime also raises a separate ModifyTimeChanged event. The query
 * methods either recurse down ChildFileModels or walk up ParentFileModel. MapComparer treats two
 * maps as equal when their Identifier strings match, so hash-based collections and LINQ set
 * operations can match maps by identity.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Business.BusinessModel
{
    public class MapModel : INotifyPropertyChanged
    {
        #region 事件

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised after PropertyChanged, and only when ModifyTime changes. Its event args do not
        /// carry a property name: the PropertyName slot holds the new time string, so handlers read
        /// e.PropertyName to get the time.
        /// </summary>
        public event PropertyChangedEventHandler ModifyTimeChanged;

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private void OnModifyTimeChanged(string modifyTime)
        {
            // The time string is passed where a property name would normally go, so any handler of
            // this event must read it as a value.
            ModifyTimeChanged?.Invoke(this, new PropertyChangedEventArgs(modifyTime)); 
        }

        #endregion 事件



        #region Initial


        /// <summary>
        /// Each new map gets a fresh GUID string as its Identifier, which callers may overwrite
        /// later. Both collections start empty rather than null, so the recursive walks in
        /// GetAllMapModel, SaveImage and the workspace setters can iterate them without null
        /// checks. CanSave starts as true.
        /// </summary>
        public MapModel()
        {
            Identifier = Guid.NewGuid().ToString();
            ChildFileModels = new ObservableCollection<MapModel>();
            ChildsIdentifiers = new ObservableCollection<string>();
            CanSave = true;
        }

        #endregion Initial

        #region 皮肤

        private Model.SkinModel skinModel;
        /// <summary>
        /// 表单节点的皮肤信息
        /// </summary>
        public Model.SkinModel SkinModel
        {
            get
            {
                return skinModel;
            }
            set
            {
                if (skinModel != value)
                {
                    skinModel = value;
                    OnPropertyChanged("SkinModel");
                }
            }
        }

        #endregion 皮肤

        #region 属性

        /// <summary>
        /// 撤消管理器
        /// </summary>
        public MMUndoManager UndoMG { get; set; }

        private string identifier;
        public string Identifier
        {
            get { return identifier; }
            set
            {
                // C# string != compares by value, so assigning an equal string raises no event;
                // the other string setters in this class behave the same way.
                if (identifier != value)
                {
                    identifier = value;
                    OnPropertyChanged("Identifier");
                }
            }
        }
        private string sourceIdentifier;
        /// <summary>
        /// 上一个可见区根节点
        /// </summary>
        public string SourceIdentifier
        {
            get { return sourceIdentifier; }
            set
            {
                if (sourceIdentifier != value)
                {
                    sourceIdentifier = value;
                    OnPropertyChanged("SourceIdentifier");
                }
            }
        }

        private string _workSpaceIdentifier;
        /// <summary>
        /// 所属空间标识
        /// </summary>
        public string WorkSpaceIdentifier
        {
            get { return _workSpaceIdentifier; }
            set
            {
                // The change check runs before anything else, so re-assigning the current value
                // neither cascades to children nor raises an event.
                if (value != _workSpaceIdentifier)
                {
                    _workSpaceIdentifier = value;
                    // Each child's setter repeats this loop, so one assignment on a map reaches
                    // its whole subtree. Children are updated before this map raises its own
                    // notification, so handlers on this map already see the subtree updated.
                    if (ChildFileModels != null && ChildFileModels.Count > 0)
                    {
                        foreach (MapModel item in ChildFileModels)
                        {
                            // IsNullOrEmpty runs first so Equals is never called on a null child
                            // value. Children that already hold the value are skipped, which also
                            // avoids needless events from them.
                            if (string.IsNullOrEmpty(item.WorkSpaceIdentifier) || !item.WorkSpaceIdentifier.Equals(value))
                            {
                                item.WorkSpaceIdentifier = value;
                            }
                        }
                    }
                    OnPropertyChanged("WorkSpaceIdentifier");
                }
            }
        }

        /// <summary>
        /// This string is kept separately from ParentFileModel. Neither setter updates the other,
        /// so callers must keep the two consistent.
        /// </summary>
        private string parentIdentifier;
        public string ParentIdentifier
        {
            get { return parentIdentifier; }
            set
            {
                if (parentIdentifier != value)
                {
                    parentIdentifier = value;
                    OnPropertyChanged("ParentIdentifier");
                }
            }
        }

        /// <summary>
        /// Holds the child identifiers that IsDifferent compares as an unordered set. The class
        /// does not keep it in sync with ChildFileModels.
        /// </summary>
        private ObservableCollection<string> childsIdentifiers;
        public ObservableCollection<string> ChildsIdentifiers
        {
            get
            {
                return childsIdentifiers;
            }
            set
            {
                if (childsIdentifiers != value)
                {
                    childsIdentifiers = value;
                    OnPropertyChanged("ChildsIdentifiers");
                }
            }
        }

        private string rootNodeIdentifier;
        public string RootNodeIdentifier
        {
            get { return rootNodeIdentifier; }
            set
            {
                if (rootNodeIdentifier != value)
                {
                    rootNodeIdentifier = value;
                    OnPropertyChanged("RootNodeIdentifier");
                }
            }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        private int skinIndex;
        public int SkinIndex
        {
            get { return skinIndex; }
            set
            {
                if (skinIndex != value)
                {
                    skinIndex = value;
                    OnPropertyChanged("SkinIndex");
                }
            }
        }

        private bool expanded;
        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (expanded != value)
                {
                    expanded = value;
                    OnPropertyChanged("Expanded");
                }
            }
        }

        private int type;
        public int Type
        {
            get { return type; }
            set
            {
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        private Enum.MMMapType fileType;

        public Enum.MMMapType FileType
        {
            get { return fileType; }
            set
            {
                if (fileType != value)
                {
                    fileType = value;
                    OnPropertyChanged("FileType");
                }
            }
        }

        private Enum.PageLayoutType layoutType;
        public Enum.PageLayoutType LayoutType
        {
            get { return layoutType; }
            set
            {
                if (layoutType != value)
                {
                    layoutType = value;
                    OnPropertyChanged("LayoutType");
                }
            }
        }
        private Enum.MMLineType lineType;

        public Enum.MMLineType LineType
        {
            get { return lineType; }
            set
            {
                if (lineType != value)
                {
                    lineType = value;
                    OnPropertyChanged("LineType");
                }
            }
        }

        private Enum.ModifyPriority modifyPriority;

        public Enum.ModifyPriority ModifyPriority
        {
            get { return modifyPriority; }
            set
            {
                if (modifyPriority != value)
                {
                    modifyPriority = value;
                    OnPropertyChanged("ModifyPriority");
                }
            }
        }

        private string uploadTime;

        private string cloudHighPriorityModifyTime;

        public string CloudHightPriorityModifyTime
        {
            get { return cloudHighPriorityModifyTime; }
            set
            {
                if (cloudHighPriorityModifyTime != value)
                {
                    cloudHighPriorityModifyTime = value;
                    OnPropertyChanged("CloudHightPriorityModifyTime");
                }
            }
        }

        /// <summary>
        /// Normalization happens only on the first meaningful assignment, while the stored value is
        /// null or empty. A value that DateTime.TryParse accepts under the current culture is then
        /// rewritten in the fixed "yyyy-MM-dd HH:mm:ss" form: 24-hour clock, dash-separated date,
        /// with seconds. A string that does not parse is stored as given.
        /// </summary>
        public string UploadTime
        {
            get { return uploadTime; }
            set
            {
                if (uploadTime != value)
                {
                    if (string.IsNullOrEmpty(uploadTime))
                    {
                        DateTime time;
                        if (DateTime.TryParse(value, out time))
                        {
                            uploadTime = time.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        else
                        {
                            uploadTime = value;
                        }
                    }
                    else
                    {
                        // Once a value is stored, later assignments are kept verbatim and not
                        // reformatted, even if they would parse.
                        uploadTime = value;
                    }

                    OnPropertyChanged("UploadTime");
                }
            }
        }
        
        private string modifyTime;
        public string ModifyTime
        {
            get { return modifyTime; }
            set
            {
                // PropertyChanged fires first, then ModifyTimeChanged with the new value. Both
                // fire only when the string differs from the stored one.
                if (modifyTime != value)
                {
                    modifyTime = value;
                    OnPropertyChanged("ModifyTime");
                    OnModifyTimeChanged(modifyTime);
                }
            }
        }

        private string conflictFileId;

        public string ConflictFileId
        {
            get { return conflictFileId; }
            set
            {
                if (conflictFileId != value)
                {
                    conflictFileId = value;
                    OnPropertyChanged("ConflictFileId");
                }
            }
        }

        private MapModel conflictOriginalFile;
        /// <summary>
        /// 冲突打开的原始文件对象
        /// </summary>
        public MapModel ConflictOriginalFile
        {
            get { return conflictOriginalFile; }
            set
            {
                if (conflictOriginalFile != value)
                {
                    conflictOriginalFile = value;
                    OnPropertyChanged("ConflictOriginalFile");
                }
            }
        }
        private MapModel conflictFile;
        /// <summary>
        /// 冲突文件对象
        /// </summary>
        public MapModel ConflictFile
        {
            get
            {
                return conflictFile;
            }
            set
            {
                if (conflictFile != value)
                {
                    conflictFile = value;
                    OnPropertyChanged("ConflictFile");
                }
            }
        }

        private bool canSave;
        /// <summary>
        /// 文件是否能被保存
        /// </summary>
        public bool CanSave
        {
            get
            {
                return canSave;
            }
            set
            {
                if (canSave != value)
                {
                    canSave = value;
                    OnPropertyChanged("CanSave");
                }
            }
        }
        
        //字体
        private string fontName;
        public string FontName
        {
            get { return fontName; }
            set
            {
                if (fontName != value)
                {
                    fontName = value;
                    OnPropertyChanged("FontName");
                }
            }
        }

        private int fontSize;
        public int FontSize
        {
            get { return fontSize; }
            set
            {
                if (fontSize != value)
                {
                    fontSize = value;
                    OnPropertyChanged("FontSize");
                }
            }
        }

        private int fontStyle;
        public int FontStyle
        {
            get { return fontStyle; }
            set
            {
                if (fontStyle != value)
                {
                    fontStyle = value;
                    OnPropertyChanged("FontStyle");
                }
            }
        }

        private string backColor;
        public string BackColor
        {
            get { return backColor; }
            set
            {
                if (backColor != value)
                {
                    backColor = value;
                    OnPropertyChanged("BackColor");
                }
            }
        }

        private NodeModel sourceNodeModel;
        /// <summary>
        /// 文件打开的源节点对象
        /// </summary>
        public NodeModel SourceNodeModel
        {
            get { return sourceNodeModel; }
            set
            {
                if (sourceNodeModel != value)
                {
                    sourceNodeModel = value;
                    OnPropertyChanged("SourceNodeModel");
                }
            }
        }

        private NodeModel rootNodeModel;
        public NodeModel RootNodeModel
        {
            get { return rootNodeModel; }
            set
            {
                if (rootNodeModel != value)
                {
                    rootNodeModel = value;
                    OnPropertyChanged("RootNodeModel");
                }
            }
        }


        /// <summary>
        /// Nothing in this class sets this property when a map is added to another map's
        /// ChildFileModels. GetFirstFolderMap and IsRootMap depend on it being assigned by the
        /// caller.
        /// </summary>
        private MapModel parentFileModel;
        public MapModel ParentFileModel
        {
            get { return parentFileModel; }
            set
            {
                if (parentFileModel != value)
                {
                    parentFileModel = value;
                    OnPropertyChanged("ParentFileModel");
                }
            }
        }

        private WorkSpaceModel _workSpaceModel;
        /// <summary>
        /// 所属空间模型
        /// </summary>
        public WorkSpaceModel WorkSpaceModel
        {
            get { return _workSpaceModel; }
            set
            {
                if (_workSpaceModel != value)
                {
                    _workSpaceModel = value;
                    // This propagates the same way as WorkSpaceIdentifier, but it compares
                    // workspace objects rather than strings. A whole subtree therefore ends up
                    // pointing at one workspace instance.
                    if (ChildFileModels != null && ChildFileModels.Count > 0)
                    {
                        foreach (MapModel item in ChildFileModels)
                        {
                            if (item.WorkSpaceModel == null || item.WorkSpaceModel != value)
                            {
                                item.WorkSpaceModel = value;
                            }
                        }
                    }
                    OnPropertyChanged("WorkSpaceModel");
                }
            }
        }

        private ObservableCollection<MapModel> childFileModels;
        /// <summary>
        /// 子文件
        /// </summary>
        public ObservableCollection<MapModel> ChildFileModels
        {
            get { return childFileModels; }
            set
            {
                if (childFileModels != value)
                {
                    childFileModels = value;
                    OnPropertyChanged("ChildFileModels");
                }
            }
        }

        /// <summary>
        /// 是否是根文件
        /// </summary>
        public bool IsRootMap
        {
            // When a workspace is attached, the map counts as root only if its Identifier matches
            // the workspace's rootFileIdentifier, and ParentFileModel is ignored. Without a
            // workspace, any map with no ParentFileModel counts as root.
            get
            {
                if (this.WorkSpaceModel != null)
                {
                    return this.Identifier.Equals(this.WorkSpaceModel.rootFileIdentifier);
                }
                else if (this.ParentFileModel == null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 获取所有节点
        /// </summary>
        public ObservableCollection<NodeModel> NodeModels
        {
            // The collection is computed on every read rather than stored. With no root node, the
            // getter returns a new empty collection, so adding to that result changes nothing in
            // the map.
            get
            {
                if (this.RootNodeModel != null)
                {
                    return rootNodeModel.GetAllNodes();
                }
                else
                {
                    return new ObservableCollection<NodeModel>();
                }
            }
        }

        /// <summary>
        /// This is a public field, not a property, so changing it raises no PropertyChanged.
        /// </summary>
        public Enum.ClientType ClientType;
        #endregion 属性

        #region 方法

        /// <summary>
        /// 获取内容节点数
        /// </summary>
        /// <returns></returns>
        public int GetNodesCount()
        {
            // A map with no root node counts as having zero nodes. Otherwise the root itself is
            // added to the child count: if GetChildsCount returns 3, the result is 4.
            if (this.RootNodeModel == null)
            {
                return 0;
            }

            //展示的数据不包括根节点
            return this.RootNodeModel.GetChildsCount() + 1;
        }
        /// <summary>
        /// 获取最近的文件夹
        /// </summary>
        /// <returns></returns>
        public MapModel GetFirstFolderMap()
        {
            // Walks up the ParentFileModel chain and returns the first map whose FileType is
            // Folder, starting with this one. If the top of the chain is reached without finding a
            // folder, it returns null. The middle parent check gives the same answer the recursive
            // call would, one step earlier.
            if (this.FileType == Enum.MMMapType.Folder)
            {
                return this;
            }
            else if (this.ParentFileModel == null)
            {
                return null;
            }
            else if (this.ParentFileModel.FileType == Enum.MMMapType.Folder)
            {
                return this.ParentFileModel;
            }
            else
            {
                return this.ParentFileModel.GetFirstFolderMap();
            }
        }

        /// <summary>
        /// 获取所有表单(包括自身)
        /// </summary>
        /// <returns></returns>
        public List<MapModel> GetAllMapModel()
        {
            // The list is built in post-order: every descendant comes before its ancestor, and the
            // map itself is added last. For map A with children B (which has child C) and D, the
            // result is [C, B, D, A].
            List<MapModel> models = new List<MapModel>();

            foreach (var mMap in this.ChildFileModels)
            {
                models.AddRange(mMap.GetAllMapModel());
            }

            models.Add(this);
            return models;
        }

        /// <summary>
        /// 获取改表单及其子表单的节点
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<NodeModel> GetNodeModels()
        {
            // Returns the same result as the NodeModels property. As there, a map without a root
            // node gets a fresh empty collection.
            if (this.RootNodeModel == null)
            {
                return new ObservableCollection<NodeModel>();
            }
            else
            {
                return this.RootNodeModel.GetAllNodes();
            }
        }

        private bool isMulitSelect;
        /// <summary>
        /// 是否多选中
        /// </summary>
        public bool IsMulitSelect
        {
            get { return isMulitSelect; }
            set
            {
                // Unlike the other setters, this one raises PropertyChanged on every assignment,
                // even when the value is unchanged. Repeated assignments of the same value
                // therefore still refresh bindings.
                if (isMulitSelect != value)
                {
                    isMulitSelect = value;
                }
                OnPropertyChanged("IsMulitSelect");
            }
        }
        
        /// <summary>
        /// 获取本表单下的第一个表单
        /// </summary>
        /// <returns></returns>
        public MapModel GetFirstItemMapModel()
        {
            // An Item map returns itself. Otherwise the search descends only into the first
            // non-null child, because the return sits inside the loop, so later siblings are never
            // tried.
            if (FileType == Enum.MMMapType.Item)
            {
                return this;
            }
            else
            {
                if (ChildFileModels != null)
                {
                    foreach (MapModel childMap in ChildFileModels)
                    {
                        if (childMap != null)
                        {
                            // If that first branch holds no Item, the result is the last map
                            // reached along it. For example, Folder F with children [G (a folder
                            // with no children), I (an item)] returns G, not I.
                            return childMap.GetFirstItemMapModel();
                        }
                    }

                    // This is reached when ChildFileModels is empty or holds only nulls, so a
                    // non-Item map with no usable children returns itself.
                    return this;
                }
                else
                {
                    return this;
                }
            }
        }

        /// <summary>
        /// Reports a difference when the name, FileType or child identifier list differs. Times,
        /// skin, fonts, nodes and the other properties are not compared. The name check reads the
        /// other map's name field directly.
        /// </summary>
        public bool IsDifferent(MapModel mapModel)
        {
            if (!mapModel.name.Equals(this.name))
            {
                return true;
            }

            if (mapModel.FileType != this.FileType)
            {
                return true;
            }

            // After the count check, the loop only tests that each of the other map's ids appears
            // in this list, so order is ignored. Duplicates are not counted either: the other
            // map's ["a","a"] against this map's ["a","b"] reports no difference.
            if (mapModel.ChildsIdentifiers.Count != this.ChildsIdentifiers.Count)
            {
                return true;
            }

            if (mapModel.ChildsIdentifiers.Count == this.ChildsIdentifiers.Count)
            {
                foreach (string id in mapModel.ChildsIdentifiers)
                {
                    if (!this.ChildsIdentifiers.Contains(id))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Saves the map's own root-node image first, then recurses into each child in collection
        /// order, so the whole subtree is processed depth-first. The method relies on
        /// childFileModels being non-null, which the constructor ensures.
        /// </summary>
        public void SaveImage()
        {
            if (rootNodeModel != null)
            {
                rootNodeModel.SaveCopyImage();
            }
            foreach (var child in childFileModels)
            {
                child.SaveImage();
            }
        }
        #endregion 方法
    }

    #region MapComparer

    /// <summary>
    /// Two maps are equal here when they are the same reference or their Identifier strings match,
    /// whatever their other contents. This lets Distinct, HashSet or dictionary lookups match maps
    /// by identity.
    /// </summary>
    public class MapComparer : IEqualityComparer<MapModel>
    {
        #region Equals

        /// <summary>
        /// A null map equals only another null. Two non-null maps whose Identifiers are both null
        /// count as equal, because null == null is true for strings.
        /// </summary>
        public bool Equals(MapModel x, MapModel y)
        {
            //Check whether the compared objects reference the same data.
            if (Object.ReferenceEquals(x, y)) return true;

            //Check whether any of the compared objects is null.
            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return false;

            //Check whether the identifiers are equal.
            return x.Identifier == y.Identifier;
        }

        #endregion

        #region GetHashCode

        /// <summary>
        /// The hash stays consistent with Equals. Maps with equal Identifiers get equal string
        /// hashes, and both a null map and a null Identifier hash to 0, matching the cases Equals
        /// treats as equal.
        /// </summary>
        public int GetHashCode(MapModel obj)
        {
            //Check whether the object is null
            if (Object.ReferenceEquals(obj, null)) return 0;

            //Get hash code for the identifier if it is not null.
            return obj.Identifier == null ? 0 : obj.Identifier.GetHashCode();
        }

        #endregion
    }

    #endregion MapComparer
}
