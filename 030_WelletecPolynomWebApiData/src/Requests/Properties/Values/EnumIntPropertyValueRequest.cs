/*
 * Pairs the inherited identifier with a nullable int value, so null is accepted alongside any
 * integer.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

public class EnumIntPropertyValueRequest : IdentifierRequest, IEnumIntPropertyValueRequest
{
    public int? Value { get; set; }
}
