using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;

/// <summary>
/// Request to update a viewpoint (as IUpdateDocumentRequest).
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Viewpoint.UpdateViewpointRequest))]
public interface IUpdateViewpointRequest : IUpdateRequest
{
    /// <summary>New name.</summary>
    Optional<string?> Name { get; set; }
}
