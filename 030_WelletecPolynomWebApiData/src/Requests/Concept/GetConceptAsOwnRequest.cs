/*
 * Pairs a concept with a concept appointer, both read by IdentifiableObjectConverter. The
 * converter is reached through the Converters prefix, which resolves from the enclosing namespace
 * because it is not imported here. Either object is null when omitted.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Concept
{
	public class GetConceptAsOwnRequest : WebApiRequest, IGetConceptAsOwnRequest
	{
		/// <inheritdoc/>
		[JsonInclude]
		[JsonConverter(typeof(Converters.IdentifiableObjectConverter))]
		public IIdentifiableObject Concept { get; set; }

		/// <inheritdoc/>
		[JsonInclude]
		[JsonConverter(typeof(Converters.IdentifiableObjectConverter))]
		public IIdentifiableObject ConceptAppointer { get; set; }
	}
}
