/*
 * Adds a parent node object, which is null until set, to the security tree request.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class SecurityTreeNodeChildrenRequest : SecurityTreeRequest
    {
        public IdentifiableObjectRequest ParentNodeObject { get; set; }
    }
}
