/*
 * Serializable shape of a workspace for export: its identifier, name, root file and the file
 * opened last.
 */
namespace Business.Export
{
    public class MMWorkSpaceExportModel
    {
        public string identifier { get; set; }
        public string rootFileIdentifier{ get; set; }
        public string name{ get; set; }
        public string lastOpenFileID{ get; set; }
    }
}
