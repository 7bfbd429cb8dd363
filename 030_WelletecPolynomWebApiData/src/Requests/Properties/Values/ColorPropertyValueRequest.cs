/*
 * Request that adds a color Value to the members it inherits from IdentifierRequest; the value is
 * typed as the IColorValue interface, so any implementation of it can be assigned.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

/// <inheritdoc cref="IColorPropertyValueRequest"/>
public class ColorPropertyValueRequest : IdentifierRequest, IColorPropertyValueRequest
{
    /// <summary>
    /// Has no initializer, so it is null until a caller assigns an IColorValue instance.
    /// </summary>
    public IColorValue? Value { get; set; }
}
