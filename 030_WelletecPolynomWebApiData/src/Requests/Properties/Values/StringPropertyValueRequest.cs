/*
 * Pairs the inherited identifier with a nullable string value; nothing here checks or trims the
 * text.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

public class StringPropertyValueRequest : IdentifierRequest, IStringPropertyValueRequest
{
    public string? Value { get; set; }
}
