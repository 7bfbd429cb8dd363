/*
 * Carries the inherited identifier and a nullable list of strings, so a value is its members or
 * null.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

public class SetPropertyValueRequest : IdentifierRequest, ISetPropertyValueRequest
{
    public List<string>? Value { get; set; }
}
