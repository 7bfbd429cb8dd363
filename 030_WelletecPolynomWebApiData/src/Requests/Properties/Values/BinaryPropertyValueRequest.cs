/*
 * Request that adds a nullable string Value for a binary property to the members it inherits from
 * IdentifierRequest.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

/// <inheritdoc cref="IBinaryPropertyValueRequest"/>
public class BinaryPropertyValueRequest : IdentifierRequest, IBinaryPropertyValueRequest
{
    /// <summary>
    /// Has no initializer, so it stays null until assigned; the binary content is held as a string
    /// rather than a byte array.
    /// </summary>
    public string? Value { get; set; }
}
