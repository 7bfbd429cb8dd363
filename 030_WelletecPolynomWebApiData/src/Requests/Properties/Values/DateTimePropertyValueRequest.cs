/*
 * Request that adds a date-time Value to the members it inherits from IdentifierRequest; the value
 * is typed as the IDateTimeValue interface rather than a DateTime struct.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

/// <inheritdoc cref="IDateTimePropertyValueRequest"/>
public class DateTimePropertyValueRequest : IdentifierRequest, IDateTimePropertyValueRequest
{
    /// <summary>
    /// Null by default because it has no initializer; the reference-typed interface makes null the
    /// "not given" case.
    /// </summary>
    public IDateTimeValue? Value { get; set; }
}
