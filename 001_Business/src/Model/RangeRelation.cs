namespace Business.Model
{
    /// <summary>
    /// Relation of a first range to a second one.
    /// </summary>
    public enum RangeRelation
    {
        None,
        Equal,
        Contain,
        BeContained,
        Overlap,
        NoRelation
    }
}
