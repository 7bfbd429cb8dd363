using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Requests.LinkDefinition;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkDefinition;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.LinkDefinition.CreateLinkDefinitionRequest))]
public interface ICreateLinkDefinitionRequest
{
    IIdentifiableObject? ParentLinkDefGroup { get; set; }
    string SourceName { get; set; }
    string? DestinationName { get; set; }
}
