/*
 * Pairs the inherited identifier with a nullable bool value, so true, false or null can be sent.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

public class EnumBoolPropertyValueRequest : IdentifierRequest, IEnumBoolPropertyValueRequest
{
    public bool? Value { get; set; }
}
