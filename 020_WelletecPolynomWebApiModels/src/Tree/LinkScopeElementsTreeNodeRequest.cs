/*
 * Adds a page number and size and a node object, created empty by default, to the link scope
 * elements tree request.
 */
using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class LinkScopeElementsTreeNodeRequest : LinkScopeElementsTreeRequest
    {
        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public IdentifiableObject NodeObject { get; set; } = new IdentifiableObject();
    }
}
