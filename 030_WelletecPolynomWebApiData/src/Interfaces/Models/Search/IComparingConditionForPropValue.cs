using System.Text.Json.Serialization;
using System;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.ComparingConditionForPropValue))]
public interface IComparingConditionForPropValue : IComparingCondition
{
    IIdentifiableObject PropertyValue { get; set; }
    bool WriteAccess { get; set; }
}
