/*
 * Joins the API's described-item contract with the common bool item and exposes a settable bool
 * Value.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription.Bool;

namespace Welletec.Polynom.Api;

public interface IEnumBoolItem : IEnumWithDescriptionItem, Welletec.Polynom.Common.Values.EnumWithDescription.Bool.IEnumBoolItem
{
    new bool Value { get; set; }
}
