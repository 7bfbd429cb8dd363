using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Viewpoint;

/// <summary>
/// Request to update a viewpoint group (as IUpdateDocumentGroupRequest, without IsEntry).
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Viewpoint.UpdateViewpointGroupRequest))]
public interface IUpdateViewpointGroupRequest : IUpdateRequest
{
    /// <summary>New name.</summary>
    Optional<string?> Name { get; set; }

    /// <summary>New description.</summary>
    Optional<string?> Description { get; set; }

    /// <summary>New icon index.</summary>
    Optional<int> IconCode { get; set; }
}
