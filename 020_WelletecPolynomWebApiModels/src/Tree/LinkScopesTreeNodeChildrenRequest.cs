/*
 * Extends the link scopes tree request with a page number and size and a node object that is
 * created empty by default.
 */
using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class LinkScopesTreeNodeChildrenRequest : LinkScopesTreeRequest
    {
        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public IdentifiableObject NodeObject { get; set; } = new IdentifiableObject();
    }
}
