/*
 * Three kinds of record: Group, File and Project.
 */
namespace Business.Enum
{
    public enum RecycleRecordType
    {
        Group,
        File,
        Project
    }
}
