using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Data;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Data.JoinDuplicatesRequest))]
public interface IJoinDuplicatesRequest : IWebApiRequest
{
    IAblePropertyValues Values { get; set; }
    List<IDuplicateObjectItem> Elements { get; set; }
    List<IJoinPropertyItem> Properties { get; set; }
    List<IDuplicateObjectItem> Documents { get; set; }
    List<IJoinLinkItem> Links { get; set; }
    List<IDuplicateObjectItem> ViewPoints { get; set; }
}
