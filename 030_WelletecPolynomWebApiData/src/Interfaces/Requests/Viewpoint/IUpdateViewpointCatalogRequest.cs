using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Viewpoint;

/// <summary>
/// Request to update a viewpoint catalog: its name.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Viewpoint.UpdateViewpointCatalogRequest))]
public interface IUpdateViewpointCatalogRequest : IUpdateRequest
{
    /// <summary>New name.</summary>
    Optional<string?> Name { get; set; }
}
