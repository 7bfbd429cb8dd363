namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.Concept;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейса запроса на получение информации об указанном виде свойства, в том числе и о своём свойстве и виде назначения, если оно было задано.
	/// </summary>
	/// <seealso cref="IWebApiRequest"/>
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(GetConceptAsOwnRequest))]
	public interface IGetConceptAsOwnRequest : IWebApiRequest
	{
		/// <summary>
		/// Вид свойства.
		/// </summary>
		IIdentifiableObject Concept { get; set; }

		/// <summary>
		/// Вид назначения.
		/// </summary>
		IIdentifiableObject ConceptAppointer { get; set; }
	}
}
