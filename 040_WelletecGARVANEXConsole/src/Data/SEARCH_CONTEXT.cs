/*
 * Explicit values start at 1, so a zero default matches no member.
 */
namespace Welletec.GARVANEX.Console.Data
{
    public enum SEARCH_CONTEXT
    {
        os = 1,
        instalPro = 2,
        filters = 3
    }
}
