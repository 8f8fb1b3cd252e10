namespace Business.Enum
{
    /// <summary>
    /// A folder of maps, or a map file.
    /// </summary>
    public enum MMMapType
    {
        Folder,
        Item
    }
}
