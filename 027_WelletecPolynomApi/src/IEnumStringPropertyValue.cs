/*
 * Declares an assigned string enum value and narrows Value to the API's own IEnumStringItem type.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription.String;

namespace Welletec.Polynom.Api;

public interface IEnumStringPropertyValue : IEnumWithDescriptionPropertyValue, IEnumStringPropertyValueData
{
    new IEnumStringItem Value { get; }
}
