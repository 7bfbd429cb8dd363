using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
    /// <summary>
    /// Emptiness of any identifiable value and the (key, elements) form of a grouping.
    /// </summary>
    internal static class IdentificableExtensionsMore
    {
        public static bool IsEmpty(this IIdentificable identificable) =>
            identificable == null || CoreObjectIdentifier.Create(identificable).IsEmpty;

        public static void Deconstruct<TKey, TElement>(this IGrouping<TKey, TElement> grouping, out TKey key, out IEnumerable<TElement> elements)
        {
            key = grouping.Key;
            elements = grouping;
        }
    }
}
