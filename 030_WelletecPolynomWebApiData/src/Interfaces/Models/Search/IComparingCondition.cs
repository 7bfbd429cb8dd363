using System.Text.Json.Serialization;
using System;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.ComparingCondition))]
public interface IComparingCondition : INamedObject
{
    bool IsEnabled { get; set; }
    bool IsMandatory { get; set; }
    IComparingConditionDefinition ComparingConditionDefinition { get; set; }
    IComparingConditionDefinitionEnd ComparingConditionDefinitionEnd { get; set; }
    IPropertyDefinitionWithItems PropertyDefinition { get; set; }
    bool WriteAccess { get; set; }
}
