using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Requests.LinkDefinition;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkDefinition;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.LinkDefinition.UpdateComparingConditionDefinitionRequest))]
public interface IUpdateComparingConditionDefinitionRequest
{
    IIdentifiableObject? ComparingConditionDefinition { get; set; }
    string? Name { get; set; }
    string? Code { get; set; }
    bool IsMandatory { get; set; }
    int Operation { get; set; }
    int Options { get; set; }
}
