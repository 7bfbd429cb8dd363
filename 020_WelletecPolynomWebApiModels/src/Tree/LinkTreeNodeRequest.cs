/*
 * Identifies an object by id and type, together with an element id and a link definition end id.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class LinkTreeNodeRequest : WebApiRequest
    { 
        public int ObjectId { get; set; }

        public IdentifiableObjectType TypeId { get; set; }

        public int ElementId { get; set; }

        public int LinkDefinitionEndId { get; set; }
    }
}
