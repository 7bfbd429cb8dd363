namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ConceptPropertySource
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на установку заголовка свойства.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(SetDisplayNameConceptPropertySourceRequest))]
	public interface ISetDisplayNameConceptPropertySourceRequest : IWebApiRequest
	{
		/// <summary>
		/// Вид источника.
		/// </summary>
		IIdentifiableObject ConceptPropertySource { get; set; }

		/// <summary>
		/// Новое имя.
		/// </summary>
		string NewDisplayName { get; set; }
	}
}
