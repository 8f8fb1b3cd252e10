/*
 * One value, HIGH; MindBaseNode.SaveData stores the given priority on the map.
 */
namespace Business.Enum
{
    public enum ModifyPriority
    {
        HIGH
    }
}
