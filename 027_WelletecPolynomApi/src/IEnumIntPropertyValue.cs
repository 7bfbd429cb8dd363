/*
 * Declares an assigned int enum value and narrows Value to the API's own IEnumIntItem type.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;

namespace Welletec.Polynom.Api;

public interface IEnumIntPropertyValue : IEnumWithDescriptionPropertyValue, IEnumIntPropertyValueData
{
    new IEnumIntItem Value { get; }
}
