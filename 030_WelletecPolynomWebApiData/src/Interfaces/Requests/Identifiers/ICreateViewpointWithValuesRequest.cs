using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;

/// <summary>
/// Request to create a viewpoint with property values (as ICreateDocumentWithValuesRequest).
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Viewpoint.CreateViewpointWithValuesRequest))]
public interface ICreateViewpointWithValuesRequest : IWebApiRequest
{
    /// <summary>The group the viewpoint is placed in.</summary>
    IIdentifiableObject ViewpointGroup { get; set; }

    /// <summary>The properties filled.</summary>
    List<IPropertyValueItem> Properties { get; set; }

    /// <summary>Concepts the user added.</summary>
    List<IIdentifiableObject> AddedOwnConcepts { get; set; }

    /// <summary>The values.</summary>
    IAblePropertyValuesRequest Values { get; set; }
}
