namespace Business.BusinessModel
{
    /// <summary>
    /// 空间模型; rootFileIdentifier names the root map of the workspace.
    /// </summary>
    public class WorkSpaceModel
    {
        public string identifier { get; set; }
        public string name { get; set; }
        public string rootFileIdentifier { get; set; }
    }
}
