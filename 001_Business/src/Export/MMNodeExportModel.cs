/*
 * Serializable shape of one node for export, carrying text, style values as lists of doubles,
 * lists of node identifiers and the node's formulas. Child nodes are nested as further
 * MMNodeExportModel objects, so a whole subtree exports as one object.
 */
using System.Collections.Generic;
namespace Business.Export
{
    public class MMNodeExportModel
    {
        public string identifier { get; set; }
        public string parentIdentifier{ get; set; }
        public string mapIdentifier{ get; set; }
        public int nodeType{ get; set; }
        public bool hideSubNode{ get; set; }
        public string nodeString{ get; set; }
        public string contentImageURL{ get; set; }
        public int alignment{ get; set; }
        public List<string> subNodeIdentifiers{ get; set; }
        
        public Dictionary<string, string> font { get; set; }
        public List<double> textColor { get; set; } 
        public List<double> borderColor { get; set; } 
        public List<double> contentColor { get; set; }
        public List<double> imageSize { get; set; }
        public List<string> contentMapIdentifiers { get; set; } 
        public List<string> leftNodeIDs { get; set; } 
        public List<string> rightNodeIDs { get; set; }
        public Dictionary<string, int> customContentWidth { get; set; }

        public List<MMNodeExportModel> subNodeModels { get; set; }
        public List<Model.FormulaModel> formulaString { get; set; }
        /// <summary>
        /// Only the child list and the formula list start empty; every other list or dictionary
        /// stays null until set.
        /// </summary>
        public MMNodeExportModel (){
            subNodeModels = new List<MMNodeExportModel>();
            formulaString = new List<Model.FormulaModel>();
        }
    }
}
