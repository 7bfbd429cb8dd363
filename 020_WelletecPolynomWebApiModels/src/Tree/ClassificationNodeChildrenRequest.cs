/*
 * Extends the classification tree request with the parent node whose children are requested, plus
 * a page number and size.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class ClassificationNodeChildrenRequest : ClassificationTreeRequest
    {
        public IdentifiableObjectRequest ParentNodeObject { get; set; }

        public int PageNumber { get; set; }

        public int PageSize { get; set; }
    }
}
