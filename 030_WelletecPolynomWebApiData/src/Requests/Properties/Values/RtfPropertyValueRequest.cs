/*
 * Carries the inherited identifier and a string value declared non-nullable, unlike the sibling
 * value requests.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

public class RtfPropertyValueRequest : IdentifierRequest, IRtfPropertyValueRequest
{
    public string Value { get; set; }
}
