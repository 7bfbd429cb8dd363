/*
 * Identifies an object by id and type, with an optional list of scope objects that stays null
 * unless it is set.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class LinkScopeElementsNodeRequest : WebApiRequest
    {
        public List<IdentifiableObject>? Scopes { get; set; }

        public int ObjectId { get; set; }

        public IdentifiableObjectType TypeId { get; set; }
    }
}
