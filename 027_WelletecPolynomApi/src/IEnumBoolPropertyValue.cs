/*
 * Declares an assigned bool enum value and narrows Value to the API's own IEnumBoolItem type.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription.Bool;

namespace Welletec.Polynom.Api;

public interface IEnumBoolPropertyValue : IEnumWithDescriptionPropertyValue, IEnumBoolPropertyValueData
{
    new IEnumBoolItem Value { get; }
}
