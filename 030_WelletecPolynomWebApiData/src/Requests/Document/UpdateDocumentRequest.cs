using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Document
{
	/// <summary>
	/// The cast sends null through Optional's conversion from string, so the default is an Optional
	/// holding null.
	/// </summary>
	public class UpdateDocumentRequest : IdentifierRequest, IUpdateDocumentRequest
	{
		/// <inheritdoc/> 
		[JsonConverter(typeof(OptionalConverter<string?>))]
		public Optional<string?> Name { get; set; } = (string?)null;
	}
}
