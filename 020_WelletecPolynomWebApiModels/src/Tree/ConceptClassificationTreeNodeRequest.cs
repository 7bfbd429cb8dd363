/*
 * Adds a node object to the concept classification tree request and inherits its paging, options
 * and filter settings.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class ConceptClassificationTreeNodeRequest : ConceptClassificationTreeRequest
    {
        public IdentifiableObjectRequest NodeObject { get; set; }
    }
}
