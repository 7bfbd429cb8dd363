/*
 * Asks for duplicates of a source element within an owner scope, both read through
 * IdentifiableObjectConverter. Either object is null when the body lacks it, since neither has an
 * initializer.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Data
{
	public class GetDuplicatesRequest : WebApiRequest, IGetDuplicatesRequest
	{
		[JsonInclude]
		[JsonConverter(typeof(IdentifiableObjectConverter))]
		public IIdentifiableObject OwnerScope { get; set; }

		[JsonInclude]
		[JsonConverter(typeof(IdentifiableObjectConverter))]
		public IIdentifiableObject SourceElement { get; set; }
	}
}
