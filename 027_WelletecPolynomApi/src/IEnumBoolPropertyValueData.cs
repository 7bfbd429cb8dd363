/*
 * Declares read-only data for a bool enum value. Value is redeclared as the common library's bool
 * item type.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription.Bool;

namespace Welletec.Polynom.Api;

public interface IEnumBoolPropertyValueData : IEnumWithDescriptionPropertyValueData, IEnumBoolValue
{
    new Welletec.Polynom.Common.Values.EnumWithDescription.Bool.IEnumBoolItem Value { get; }
}
