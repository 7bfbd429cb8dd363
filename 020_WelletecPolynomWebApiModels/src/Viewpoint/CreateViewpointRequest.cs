/*
 * Carries a viewpoint name, empty by default, and a group id.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Viewpoint
{
    public class CreateViewpointRequest : WebApiRequest
    {
        public string Name { get; set; } = string.Empty;

        public int GroupId { get; set; }
    }
}
