/*
 * Declares read-only data for a double enum value. Value is redeclared as the common library's
 * double item type.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;

namespace Welletec.Polynom.Api;

public interface IEnumDoublePropertyValueData : IEnumWithDescriptionPropertyValueData, IEnumDoubleValue
{
    new Welletec.Polynom.Common.Values.EnumWithDescription.Double.IEnumDoubleItem Value { get; }
}
