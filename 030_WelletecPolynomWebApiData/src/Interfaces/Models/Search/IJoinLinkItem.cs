using System.Text.Json.Serialization;
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.JoinLinkItem))]
public interface IJoinLinkItem
{
    IIdentifiableObject LinkDefinitionEnd { get; set; }
    bool IsOriginal { get; set; }
    bool IsChecked { get; set; }
    List<IDuplicateObjectItem> LinkedElements { get; set; }
}
