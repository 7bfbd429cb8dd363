/*
 * Joins the API's described-item contract with the common double item and exposes a settable
 * double Value.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;

namespace Welletec.Polynom.Api;

public interface IEnumDoubleItem : IEnumWithDescriptionItem, Welletec.Polynom.Common.Values.EnumWithDescription.Double.IEnumDoubleItem
{
    new double Value { get; set; }
}
