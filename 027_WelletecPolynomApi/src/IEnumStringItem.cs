/*
 * Joins the API's described-item contract with the common string item and exposes a settable
 * string Value.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription.String;

namespace Welletec.Polynom.Api;

public interface IEnumStringItem : IEnumWithDescriptionItem, Welletec.Polynom.Common.Values.EnumWithDescription.String.IEnumStringItem
{
    new string Value { get; set; }
}
