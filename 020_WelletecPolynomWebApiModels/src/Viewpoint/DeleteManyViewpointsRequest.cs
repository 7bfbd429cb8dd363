/*
 * Lists the ids of the viewpoints to delete. The list starts empty rather than null.
 */
using Welletec.Polynom.Web.Api.Models.Common;
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Models.Viewpoint
{
    public class DeleteManyViewpointsRequest : WebApiRequest
    {
        public List<int> ViewpointIds { get; set; } = new List<int>();
    }
}
