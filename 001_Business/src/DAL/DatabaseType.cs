namespace DAL
{
    /// <summary>
    /// Both values name the local SQLite database.
    /// </summary>
    public enum DatabaseType
    {
        DataBaseLocal,
        SqliteDatabase
    }
}
