/*
 * A value holding one EnumItem from Polynom.Values.
 */
using Polynom.Values;

namespace Welletec.Polynom.Common.Values.EnumValue
{
    public interface IEnumValue : IAbstractValue
    {
        EnumItem Item { get; }

    }
}
