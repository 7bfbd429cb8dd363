using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Document
{
	/// <summary>
	/// Name stays an unset Optional unless the body carries it, so an omitted name is not taken as sent.
	/// </summary>
	public class UpdateDocumentRequest : IdentifierRequest, IUpdateDocumentRequest
	{
		/// <inheritdoc/> 
		[JsonConverter(typeof(OptionalConverter<string?>))]
		public Optional<string?> Name { get; set; }
	}
}
