/*
 * Declares read-only data for a string enum value. Value is redeclared as the common library's
 * string item type.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription.String;

namespace Welletec.Polynom.Api;

public interface IEnumStringPropertyValueData : IEnumWithDescriptionPropertyValueData, IEnumStringValue
{
    new Welletec.Polynom.Common.Values.EnumWithDescription.String.IEnumStringItem Value { get; }
}
