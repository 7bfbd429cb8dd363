/*
 * Bundles what a duplicate join carries: property values, lists of element, document and view
 * point duplicate items, and lists of property and link join items.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Data
{
	public class JoinDuplicatesRequest : WebApiRequest, IJoinDuplicatesRequest
	{
		/// <summary>
		/// Every member starts non-null, Values as a new AblePropertyValues and each list empty, so
		/// an omitted part arrives as an empty container rather than null.
		/// </summary>
		[JsonInclude]
		public IAblePropertyValues Values { get; set; } = new AblePropertyValues();

		[JsonInclude]
		public List<IDuplicateObjectItem> Elements { get; set; } = [];

		[JsonInclude]
		public List<IJoinPropertyItem> Properties { get; set; } = [];

		[JsonInclude]
		public List<IDuplicateObjectItem> Documents { get; set; } = [];

		[JsonInclude]
		public List<IJoinLinkItem> Links { get; set; } = [];

		[JsonInclude]
		public List<IDuplicateObjectItem> ViewPoints { get; set; } = [];
	}
}
