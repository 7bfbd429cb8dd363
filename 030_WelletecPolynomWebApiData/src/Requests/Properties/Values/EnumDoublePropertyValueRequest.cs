/*
 * Pairs the inherited identifier with a nullable double value, so null is accepted alongside any
 * number.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

public class EnumDoublePropertyValueRequest : IdentifierRequest, IEnumDoublePropertyValueRequest
{
    public double? Value { get; set; }
}
