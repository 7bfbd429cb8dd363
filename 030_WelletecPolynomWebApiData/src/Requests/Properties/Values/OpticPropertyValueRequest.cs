/*
 * Carries the inherited identifier with a value typed as the IOpticValue interface, so any
 * implementation may be assigned; nothing here checks it.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

public class OpticPropertyValueRequest : IdentifierRequest, IOpticPropertyValueRequest
{
    public IOpticValue Value { get; set; }
}
