/*
 * Adds a node object, created empty by default, to the PropDef classification tree request.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class PropDefClassificationTreeNodeChildrenRequest : PropDefClassificationTreeRequest
    {
        public IdentifiableObjectRequest NodeObject { get; set; } = new IdentifiableObjectRequest();
    }
}
