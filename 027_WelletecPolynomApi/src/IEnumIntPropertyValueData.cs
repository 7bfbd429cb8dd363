/*
 * Declares read-only data for an int enum value. Value is redeclared as the common library's int
 * item type.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;

namespace Welletec.Polynom.Api;

public interface IEnumIntPropertyValueData : IEnumWithDescriptionPropertyValueData, IEnumIntValue
{
    new Welletec.Polynom.Common.Values.EnumWithDescription.Int.IEnumIntItem Value { get; }
}
