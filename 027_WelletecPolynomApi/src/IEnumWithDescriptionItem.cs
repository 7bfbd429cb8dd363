/*
 * Declares the base described enumeration item: a row definition item with an optional, settable
 * description.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription;

namespace Welletec.Polynom.Api;

public interface IEnumWithDescriptionItem : IRowPropertyDefinitionItem, Welletec.Polynom.Common.Values.EnumWithDescription.IEnumWithDescriptionItem
{
   string? Description { get; set; }
}
