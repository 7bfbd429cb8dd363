using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Element
{
	/// <summary>
	/// Name on an element; the base UpdateRequest supplies the rest of the update.
	/// </summary>
	public class UpdateElementRequest : UpdateRequest, IUpdateElementRequest
	{
		/// <summary>
		/// Left unset unless the body carries a name, so an omitted name is not taken as sent.
		/// </summary>
		[JsonConverter(typeof(OptionalConverter<string>))]
		public Optional<string?> Name { get; set; }
	}
}
