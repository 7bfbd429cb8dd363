/*
 * Pairs the inherited identifier with a nullable string value; nothing here checks the string's
 * content.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

public class EnumStringPropertyValueRequest : IdentifierRequest, IEnumStringPropertyValueRequest
{
    public string? Value { get; set; }
}
