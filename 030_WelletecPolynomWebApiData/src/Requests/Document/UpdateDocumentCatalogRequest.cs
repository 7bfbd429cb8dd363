/*
 * Adds an Optional Name and IsEntry to IdentifierRequest. System.Text.Json skips the converter for
 * an absent property, so an omitted field keeps its default Optional value.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Document
{
	public class UpdateDocumentCatalogRequest : IdentifierRequest, IUpdateDocumentCatalogRequest
	{
		/// <inheritdoc/> 
		[JsonConverter(typeof(OptionalConverter<string?>))]
		public Optional<string?> Name { get; set; }

		/// <inheritdoc/> 
		[JsonConverter(typeof(OptionalConverter<bool>))]
		public Optional<bool> IsEntry { get; set; }
	}
}
