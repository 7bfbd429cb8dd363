/*
 * Tests a ClassificationTreeOptions flag value: Has returns true only when every bit set in flags
 * is also set in value.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

namespace Welletec.Polynom.Web.Api.Data.Extensions;

/// <summary>
/// Класс расширения для ClassificationTreeOptions
/// </summary>
public static class ClassificationTreeOptionsExtensions
{
    public static  bool Has(this ClassificationTreeOptions value, ClassificationTreeOptions flags)
    {
        return (value & flags) == flags;
    }
}
