/*
 * Has returns true only when value contains every bit of flags, so zero flags always match.
 */
namespace Welletec.Polynom.Web.Api.Data.Tree;

public static class ClassificationTreeOptionsExtensions
{
    public static bool Has(this ClassificationTreeOptions value, ClassificationTreeOptions flags)
    {
        return (value & flags) == flags;
    }
}
