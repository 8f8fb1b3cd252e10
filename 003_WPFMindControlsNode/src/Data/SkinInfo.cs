namespace WPFMindControls.Data
{
    /// <summary>
    /// 节点的皮肤信息
    /// </summary>
    public class SkinInfo
    {
    }
}
