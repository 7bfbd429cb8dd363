/*
 * Declares an empty internal class with no members or behavior.
 */
namespace Welletec.Data.Manipulation
{
    class NamespaceDoc
    {
    }
}
