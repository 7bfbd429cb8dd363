/*
 * Narrows a tree request to one node object and a StartIndex to EndIndex range. It inherits the
 * element, link, paging and filter fields of the two request classes above it.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Data
{
	public class GetCompabilityElementsTreeNodeRequest : GetCompabilityElementsTreeRequest, IGetCompabilityElementsTreeNodeRequest
	{
		[JsonInclude]
		public IIdentifiableObject NodeObject { get; set; }

		[JsonInclude]
		public int StartIndex { get; set; }

		[JsonInclude]
		public int EndIndex { get; set; }
	}
}
