/*
 * Carries the inherited identifier and an image value held as a nullable string, not decoded here.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

public class ImagePropertyValueRequest : IdentifierRequest, IImagePropertyValueRequest
{
    public string? Value { get; set; }
}
