/*
 * Adds an optional, nullable node object to the concept property source tree request.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class ConceptPropertySourceTreeNodeChildrenRequest : ConceptPropertySourceTreeRequest
    {
        public IdentifiableObjectRequest? NodeObject { get; set; }
    }
}
