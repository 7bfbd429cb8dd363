/*
 * Pairs the inherited identifier with a string value marked nullable, so null is an accepted
 * payload here.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

public class EnumPropertyValueRequest : IdentifierRequest, IEnumPropertyValueRequest
{
    public string? Value { get; set; }
}
