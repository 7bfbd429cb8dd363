/*
 * Extends the link definition classification tree request with a node object, created empty by
 * default, plus a page number and size.
 */
using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class LinkDefClassificationTreeNodeChildrenRequest : LinkDefClassificationTreeRequest
    {
        public IdentifiableObject NodeObject { get; set; } = new IdentifiableObject();

        public int PageNumber { get; set; }

        public int PageSize { get; set; }
    }
}
