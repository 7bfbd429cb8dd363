using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;

/// <summary>
/// Request to link viewpoints to an element (the mirror of ILinkElementsToViewpointRequest).
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Viewpoint.LinkViewpointsToElementRequest))]
public interface ILinkViewpointsToElementRequest : IWebApiRequest
{
    /// <summary>The element.</summary>
    IIdentifiableObject? Element { get; set; }

    /// <summary>The viewpoints linked to it.</summary>
    List<IIdentifiableObject> Viewpoints { get; set; }
}
