using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Requests.LinkDefinition;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkDefinition;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.LinkDefinition.CreateLinkDefGroupRequest))]
public interface ICreateLinkDefGroupRequest
{
    IIdentifiableObject? ParentLinkDefGroup { get; set; }
    string Name { get; set; }
}
