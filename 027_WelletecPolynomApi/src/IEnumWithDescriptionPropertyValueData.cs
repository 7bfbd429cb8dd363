/*
 * Declares the base read-only data for a described-enum value. It exposes the selected
 * common-library item as Value.
 */
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumWithDescription;

namespace Welletec.Polynom.Api;

public interface IEnumWithDescriptionPropertyValueData : IPropertyValueData
{
    Welletec.Polynom.Common.Values.EnumWithDescription.IEnumWithDescriptionItem Value { get; }
}
