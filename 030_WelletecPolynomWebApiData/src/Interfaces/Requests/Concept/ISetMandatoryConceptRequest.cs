namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept
{
	using System.Text.Json.Serialization;
    using Welletec.Polynom.Web.Api.Data.Requests.Concept;
    using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
    using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейса запроса установки обязательности для вида свойства.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(SetMandatoryConceptRequest))]
	public interface ISetMandatoryConceptRequest : IWebApiRequest
	{
		/// <summary>
		/// Вид свойства.
		/// </summary>
		IIdentifiableObject AppointedConcept { get; set; }

		/// <summary>
		/// Обязательность вида свойства.
		/// </summary>
		bool IsMandatory { get; set; }
	}
}
