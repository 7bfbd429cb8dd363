/*
 * Adds a node object, created empty by default, to the property search request it derives from.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Search;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class PropertySearchNodeChildrenRequest: PropertySearchRequest
    {
        public IdentifiableObject NodeObject { get; set; } = new IdentifiableObject();
    }

}
