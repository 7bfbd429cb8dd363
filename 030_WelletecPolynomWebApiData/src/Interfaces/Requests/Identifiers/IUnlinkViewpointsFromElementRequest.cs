using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;

/// <summary>
/// Request to unlink viewpoints from an element (the mirror of IUnlinkElementsFromViewpointRequest).
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Viewpoint.UnlinkViewpointsFromElementRequest))]
public interface IUnlinkViewpointsFromElementRequest : IWebApiRequest
{
    /// <summary>The element.</summary>
    IIdentifiableObject? Element { get; set; }

    /// <summary>The viewpoints unlinked from it.</summary>
    List<IIdentifiableObject> Viewpoints { get; set; }
}
