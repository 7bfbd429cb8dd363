/*
 * Pairs a parent object with an original object. Both are set to new empty request objects, so
 * neither is null after construction.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class FindChildNodeRequest: WebApiRequest
    {
        public IdentifiableObjectRequest ParentObject { get; set; } = new IdentifiableObjectRequest();

        public IdentifiableObjectRequest OriginalObject { get; set; } = new IdentifiableObjectRequest();
    }
}
