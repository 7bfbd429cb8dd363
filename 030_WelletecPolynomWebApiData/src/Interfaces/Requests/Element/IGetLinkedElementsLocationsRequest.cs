namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.Element;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на получение имён, заголовков и путей связанных элементов.
	/// </summary>
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(GetLinkedElementsLocationsRequest))]
	public interface IGetLinkedElementsLocationsRequest : IWebApiRequest
	{
		/// <summary>
		/// Путь к элементу.
		/// </summary>
		string ElementLocation { get; set; }
		/// <summary>
		/// Код типа связи.
		/// </summary>
		string LinkDefCode { get; set; }
	}
}
