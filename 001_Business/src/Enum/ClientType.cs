/*
 * Declares the ClientType enum, which has no members here.
 */
namespace Business.Enum
{
    public enum ClientType
    {
    }
}
