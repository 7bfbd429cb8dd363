/*
 * Request that adds a nullable boolean Value for a boolean property to the members it inherits
 * from IdentifierRequest.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

/// <inheritdoc cref="IBooleanPropertyValueRequest"/>
public class BooleanPropertyValueRequest : IdentifierRequest, IBooleanPropertyValueRequest
{
    /// <summary>
    /// Being bool?, its null default stays distinct from an explicit false, so "not given" and
    /// "false" can be told apart.
    /// </summary>
    public bool? Value { get; set; }
}
