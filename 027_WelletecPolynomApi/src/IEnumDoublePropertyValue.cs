/*
 * Declares an assigned double enum value and narrows Value to the API's own IEnumDoubleItem type.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;

namespace Welletec.Polynom.Api;

public interface IEnumDoublePropertyValue : IEnumWithDescriptionPropertyValue, IEnumDoublePropertyValueData
{
    new IEnumDoubleItem Value { get; }
}
