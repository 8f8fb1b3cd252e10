/*
 * Declares the MMLineType enum, which has no members here.
 */
namespace Business.Enum
{
    public enum MMLineType
    {
    }
}
