namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ConceptPropertySource
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на получение информации об источнике свойств по его коду.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(GetByCodeConceptPropertySourceRequest))]
	public interface IGetByCodeConceptPropertySourceRequest : IWebApiRequest
	{
		/// <summary>
		/// Вид источника.
		/// </summary>
		IIdentifiableObject Concept { get; set; }

		/// <summary>
		/// Код источника свойств.
		/// </summary>
		string Code { get; set; }
	}
}
