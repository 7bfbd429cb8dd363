using System.Text.Json.Serialization;
using System;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.ComparingConditionDefinition))]
public interface IComparingConditionDefinition : INamedObject
{
    string Code { get; set; }
    int Operation { get; set; }
    int Options { get; set; }
    bool IsMandatory { get; set; }
    IIdentifiableObject LinkDefinition { get; set; }
    IComparingConditionDefinitionEnd Source { get; set; }
    IComparingConditionDefinitionEnd Destination { get; set; }
    PropertyMixedComparisonType CurrentType { get; set; }
    bool WriteAccess { get; set; }
}
