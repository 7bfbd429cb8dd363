using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Tree.LinkedElementsListViewRequest))]
public interface ILinkedElementsListViewRequest : IWebApiRequest
{
    int ElementId { get; set; }
    int PageNumber { get; set; }
    int PageSize { get; set; }
    string FilterString { get; set; }
}
