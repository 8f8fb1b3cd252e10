/*
 * Serializable shape of one map for export. Identifiers link it to its workspace, parent and root
 * node, and layout values are plain integers. The tree is carried both as child identifiers and as
 * nested MMMapExportModel children, with the root node's model attached.
 */
using System.Collections.Generic;
namespace Business.Export
{
    public class MMMapExportModel
    {
        public string identifier { get; set; }
        public string workSpaceIdentifier{ get; set; }
        public string parentIdentifier{ get; set; }
        public string rootNodeIdentifier{ get; set; }
        public string name{ get; set; }
        public int skinIndex{ get; set; }
        public bool expanded{ get; set; }
        public int type{ get; set; }
        public int layoutType{ get; set; }
        public int lineType{ get; set; }
        public List<string> childsIdentifiers{ get; set; }
        public List<MMMapExportModel> childFileModels{ get; set; }
        public MMNodeExportModel rootNodeModel { get; set; }
    }
}
