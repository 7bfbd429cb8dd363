/*
 * Extends the paged elements request with tree options, a filter string and filter options. Each
 * is initialized, so an omitted field keeps Default or the empty string rather than null.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Data
{
	public class GetCompabilityElementsTreeRequest : GetCompabilityElementsRequest, IGetCompabilityElementsTreeRequest
	{
		[JsonInclude]
		public ClassificationTreeOptions Options { get; set; } = ClassificationTreeOptions.Default;

		[JsonInclude]
		public string FilterString { get; set; } = "";

		[JsonInclude]
		public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Default;
	}
}
