namespace Business.Model
{
    /// <summary>
    /// 表单的皮肤信息
    /// </summary>
    public class SkinModel
    {
    }
}
