namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
	using Welletec.Polynom.Web.Api.Data.Requests.Element;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на удаление элемента.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(DeleteElementRequest))]
	public interface IDeleteElementRequest : IDeleteRequest, IIdentifierRequest
	{
		/// <summary>
		/// Признак удаления вместе со связанными видами.
		/// </summary>
		bool DeleteWithViewpoints { get; set; }
	}
}
