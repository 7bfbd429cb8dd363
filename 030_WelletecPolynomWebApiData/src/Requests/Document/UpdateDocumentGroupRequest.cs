/*
 * Partial update built on UpdateRequest with four Optional fields (name, description, icon code
 * and entry flag), each read by the OptionalConverter of its type. A field the body omits never
 * reaches its converter and keeps its default Optional. A body carrying only Description therefore
 * leaves the other three at their defaults.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Document
{
	public class UpdateDocumentGroupRequest : UpdateRequest, IUpdateDocumentGroupRequest
	{
		/// <inheritdoc/> 
		[JsonConverter(typeof(OptionalConverter<string?>))]
		public Optional<string?> Name { get; set; }

		/// <inheritdoc />
		[JsonConverter(typeof(OptionalConverter<string?>))]
		public Optional<string?> Description { get; set; }

		/// <inheritdoc />
		[JsonConverter(typeof(OptionalConverter<int>))]
		public Optional<int> IconCode { get; set; }

		/// <inheritdoc/> 
		[JsonConverter(typeof(OptionalConverter<bool>))]
		public Optional<bool> IsEntry { get; set; }
	}
}
