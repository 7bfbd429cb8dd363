/*
 * Pairs a list of viewpoint objects with one element. Target-typed new() creates an empty list and
 * an empty object by default.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Viewpoint
{
    public class LinkViewpointsRequest : WebApiRequest
    {
        public List<IdentifiableObject> Viewpoints { get; set; } = new();
        public IdentifiableObject Element { get; set; } = new();
    }
}
