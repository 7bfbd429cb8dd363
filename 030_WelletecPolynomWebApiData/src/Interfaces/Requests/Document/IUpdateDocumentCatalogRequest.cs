namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
	using Welletec.Polynom.Web.Api.Data.Requests.Document;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на обновление справочника документов.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(UpdateDocumentCatalogRequest))]
	public interface IUpdateDocumentCatalogRequest : IIdentifierRequest
	{
		/// <summary>
		/// Новое имя.
		/// </summary>
		Optional<string> Name { get; set; }

		/// <summary>
		/// Новый признак <see cref="IsEntry"/>.
		/// </summary>
		Optional<bool> IsEntry { get; set; }
	}
}
