/*
 * Defines a response that returns classification tree filter items split into two lists, and
 * inherits the common IWebApiResponse members.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Base;
using Welletec.Polynom.Web.Api.Data.Responses.Tree;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Tree;

[JsonPolymorphic( UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType )]
[JsonDerivedType( typeof( GetFilterItemsResponse ) )]

public interface IGetFilterItemsResponse : IWebApiResponse
{

    /// <summary>
    /// Groups and Elements share one item type, so the split between them comes only from which
    /// list an item is in.
    /// </summary>
    List<IClassificationTreeFilterItem> Groups { get; set; }
    List<IClassificationTreeFilterItem> Elements { get; set; }

}
