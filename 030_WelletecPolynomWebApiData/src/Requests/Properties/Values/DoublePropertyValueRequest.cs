/*
 * Request that adds a double Value to the members it inherits from IdentifierRequest; the number
 * is wrapped in the IDoubleValue interface rather than held as a plain double.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

/// <inheritdoc cref="IDoublePropertyValueRequest"/>
public class DoublePropertyValueRequest : IdentifierRequest, IDoublePropertyValueRequest
{
    /// <summary>
    /// Has no initializer, so it is null until a caller assigns an IDoubleValue instance.
    /// </summary>
    public IDoubleValue? Value { get; set; }
}
