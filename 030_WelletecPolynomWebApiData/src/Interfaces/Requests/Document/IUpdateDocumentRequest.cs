namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
	using Welletec.Polynom.Web.Api.Data.Requests.Document;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на обновление документа.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(UpdateDocumentRequest))]
	public interface IUpdateDocumentRequest : IUpdateRequest, IIdentifierRequest
	{
		/// <summary>
		/// Новое имя.
		/// </summary>
		Optional<string> Name { get; set; }
	}
}
