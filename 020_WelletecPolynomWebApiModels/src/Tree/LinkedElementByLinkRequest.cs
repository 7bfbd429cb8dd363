/*
 * Pairs a link id with an object id.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class LinkedElementByLinkRequest : WebApiRequest
    {
        public int LinkId { get; set; }
        public int ObjectId { get; set; }
    }
}
