namespace Business.Model
{
    /// <summary>
    /// 关键字类型; None marks no type and is never accepted from a keyword list.
    /// </summary>
    public enum KeyWordType
    {
        None,
        Vector,
        Trigonometry
    }
}
