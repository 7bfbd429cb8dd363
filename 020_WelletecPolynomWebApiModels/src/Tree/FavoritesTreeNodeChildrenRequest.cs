/*
 * Extends the favorites tree request with the node whose children are requested, plus a page
 * number and size.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class FavoritesTreeNodeChildrenRequest : FavoritesTreeRequest
    {
        public IdentifiableObjectRequest NodeObject { get; set; }

        public int PageNumber { get; set; }

        public int PageSize { get; set; }
    }
}
