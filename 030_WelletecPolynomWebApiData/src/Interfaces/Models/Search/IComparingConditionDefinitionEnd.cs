using System.Text.Json.Serialization;
using System;
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.ComparingConditionDefinitionEnd))]
public interface IComparingConditionDefinitionEnd : IIdentifiableObject
{
    IIdentifiableObject ComparingConditionDefinition { get; set; }
    IIdentifiableObject LinkDefinitionEnd { get; set; }
    List<ISearchPropertyQualifier> PropertyQualifiers { get; set; }
    bool WriteAccess { get; set; }
}
