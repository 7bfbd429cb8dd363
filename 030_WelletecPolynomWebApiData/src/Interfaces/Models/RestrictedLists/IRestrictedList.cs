using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using System;
using Welletec.Polynom.Web.Api.Data.Models.RestrictedLists;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.RestrictedLists;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.RestrictedLists.RestrictedList))]
public interface IRestrictedList : INamedObject
{
    string Description { get; set; }
    string Code { get; set; }
    bool IsMandatory { get; set; }
    bool WriteAccess { get; set; }
}
