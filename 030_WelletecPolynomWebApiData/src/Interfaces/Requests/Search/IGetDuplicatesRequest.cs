using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Data;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Data.GetDuplicatesRequest))]
public interface IGetDuplicatesRequest : IWebApiRequest
{
    IIdentifiableObject OwnerScope { get; set; }
    IIdentifiableObject SourceElement { get; set; }
}
