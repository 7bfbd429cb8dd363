using System.Text.Json.Serialization;
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.GroupedPropertyOwnerScope))]
public interface IGroupedPropertyOwnerScope
{
    bool IntersectionType { get; set; }
    List<IIdentifiableObject> OwnerScopes { get; set; }
    List<IGroupedPropertyOwnerScope> GroupedOwnerScopes { get; set; }
}
