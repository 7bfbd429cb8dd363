/*
 * Identifies an element, and an object of a given type, by integer ids for a link scopes node.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class LinkScopesNodeRequest : WebApiRequest
    {
        public int ElementId { get; set; }

        public int ObjectId { get; set; }

        public IdentifiableObjectType TypeId { get; set; }
    }
}
