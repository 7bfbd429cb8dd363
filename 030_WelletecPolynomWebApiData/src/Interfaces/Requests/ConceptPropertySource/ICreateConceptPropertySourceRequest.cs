namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ConceptPropertySource
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на создание источника свойств.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(CreateConceptPropertySourceRequest))]
	public interface ICreateConceptPropertySourceRequest : IWebApiRequest
	{
		/// <summary>
		/// Вид источника свойств.
		/// </summary>
		IIdentifiableObject Concept { get; set; }

		/// <summary>
		/// Описание свойства.
		/// </summary>
		IIdentifiableObject PropertyDefinition { get; set; }
	}
}
