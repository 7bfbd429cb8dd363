namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.Element;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на создание справочника элементов из шаблона.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(CreateElementCatalogRequest))]
	public interface ICreateElementCatalogRequest : IWebApiRequest
	{
		/// <summary>
		/// Справочник, на основе которого будет создан новый справочник.
		/// </summary>
		public IIdentifiableObject Reference { get; set; }

		/// <summary>
		/// Имя нового справочника элементов.
		/// </summary>
		public string Name { get; set; }
	}
}
