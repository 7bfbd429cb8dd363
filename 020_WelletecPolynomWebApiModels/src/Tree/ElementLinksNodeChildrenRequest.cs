/*
 * Extends the element links request with a link definition end id and an optional node object.
 */
using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class ElementLinksNodeChildrenRequest : ElementLinksRequest
    {
        public int LinkDefinitionEndId { get; set; }
        public IdentifiableObject? NodeObject { get; set; } 
    }
}
