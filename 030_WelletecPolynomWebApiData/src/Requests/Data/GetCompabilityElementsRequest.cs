/*
 * Paged lookup keyed by an element id and a link definition end id, all four values being ints.
 * Any left out of the body read as 0, PageNumber and PageSize included. The tree requests derive
 * from this class.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Data
{
	public class GetCompabilityElementsRequest : WebApiRequest, IGetCompabilityElementsRequest
	{
		[JsonInclude]
		public int ElementId { get; set; }

		[JsonInclude]
		public int LinkDefinitionEndId { get; set; }

		[JsonInclude]
		public int PageNumber { get; set; }

		[JsonInclude]
		public int PageSize { get; set; }
	}
}
