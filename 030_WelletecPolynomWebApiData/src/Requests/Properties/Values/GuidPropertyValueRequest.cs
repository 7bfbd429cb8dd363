/*
 * Carries the inherited identifier and a GUID kept as a nullable string; nothing here parses its
 * format.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

public class GuidPropertyValueRequest : IdentifierRequest, IGuidPropertyValueRequest
{
    public string? Value { get; set; }
}
