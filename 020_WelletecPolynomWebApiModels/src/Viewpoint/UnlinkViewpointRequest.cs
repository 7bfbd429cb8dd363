/*
 * Pairs one viewpoint object with one element. Both are created empty through target-typed new(),
 * so neither starts as null.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Viewpoint
{
    public class UnlinkViewpointRequest : WebApiRequest
    {
        public IdentifiableObject Viewpoint { get; set; } = new();
        public IdentifiableObject Element { get; set; } = new();
    }
}
