using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Viewpoint;

/// <summary>
/// Request to create a viewpoint group in a viewpoint catalog or group (as ICreateDocumentGroupRequest).
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Viewpoint.CreateViewpointGroupRequest))]
public interface ICreateViewpointGroupRequest : IWebApiRequest
{
    /// <summary>The catalog or group the new group is placed in.</summary>
    IIdentifiableObject ParentGroup { get; set; }

    /// <summary>Name of the new group.</summary>
    string Name { get; set; }
}
