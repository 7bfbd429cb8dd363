using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Tree.LinkScopesTreeRequest))]
public interface ILinkScopesTreeRequest : IWebApiRequest
{
    int ElementId { get; set; }
    int PageNumber { get; set; }
    int PageSize { get; set; }
    string FilterString { get; set; }
    TreeFilterOptions FilterOptions { get; set; }
    LinkDefClassificationTreeOptions Options { get; set; }
}
