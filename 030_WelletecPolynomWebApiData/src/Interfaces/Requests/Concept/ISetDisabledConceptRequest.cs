namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.Concept;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса установки отключения для обязательного вида свойства в виде назначения.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(SetDisabledConceptRequest))]
	public interface ISetDisabledConceptRequest : IWebApiRequest
	{
		/// <summary>
		/// Вид назначения.
		/// </summary>
		IIdentifiableObject ConceptAppointer { get; set; }

		/// <summary>
		/// Обязательный вид свойства.
		/// </summary>
		IIdentifiableObject AppointedConcept { get; set; }

		/// <summary>
		/// Отключение обязательного вида свойства в виде назначения.
		/// </summary>
		bool IsDisabled { get; set; }
	}
}
