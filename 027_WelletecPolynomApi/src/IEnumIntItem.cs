/*
 * Joins the API's described-item contract with the common int item and exposes a settable int
 * Value.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;

namespace Welletec.Polynom.Api;

public interface IEnumIntItem : IEnumWithDescriptionItem, Welletec.Polynom.Common.Values.EnumWithDescription.Int.IEnumIntItem
{
    new int Value { get; set; }
}
