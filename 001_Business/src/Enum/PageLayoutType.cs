/*
 * Two layouts a page can use: MindMap or LogicalStructureMap.
 */
namespace Business.Enum
{
    public enum PageLayoutType
    {
        MindMap,
        LogicalStructureMap
    }
}
