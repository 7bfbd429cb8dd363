using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;

/// <summary>
/// Request to create a viewpoint in a viewpoint group (as ICreateDocumentRequest).
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Viewpoint.CreateViewpointRequest))]
public interface ICreateViewpointRequest : IWebApiRequest
{
    /// <summary>The group the viewpoint is placed in.</summary>
    IIdentifiableObject ParentGroup { get; set; }

    /// <summary>Name of the new viewpoint.</summary>
    string Name { get; set; }
}
