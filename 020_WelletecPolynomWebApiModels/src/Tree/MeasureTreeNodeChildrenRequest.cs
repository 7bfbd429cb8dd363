/*
 * Adds a node object, which is null until set, to the measure tree request.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class MeasureTreeNodeChildrenRequest : MeasureTreeRequest
    {
        public IdentifiableObjectRequest NodeObject { get; set; }
    }
}
