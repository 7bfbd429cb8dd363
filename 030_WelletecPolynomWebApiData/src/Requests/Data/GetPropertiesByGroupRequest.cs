/*
 * Paginated request that adds a ParentGroup object, read through IdentifiableObjectConverter. The
 * paging fields come from PaginatedRequest, and an omitted group stays null.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Data
{
	public class GetPropertiesByGroupRequest : PaginatedRequest, IGetPropertiesByGroupRequest
	{
		[JsonInclude]
		[JsonConverter(typeof(IdentifiableObjectConverter))]
		public IIdentifiableObject ParentGroup { get; set; }
	}
}
