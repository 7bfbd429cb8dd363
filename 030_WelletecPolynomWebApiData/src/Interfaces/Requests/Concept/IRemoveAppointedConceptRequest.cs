namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept
{
	using System.Text.Json.Serialization;

	using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
    using Welletec.Polynom.Web.Api.Data.Requests.Concept;
    using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на удаление назначения.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(RemoveAppointedConceptRequest))]
	public interface IRemoveAppointedConceptRequest : IWebApiRequest
	{
		/// <summary>
		/// Вид назначения.
		/// </summary>
		IIdentifierRequest ConceptAppointer { get; set; }

		/// <summary>
		/// Вид свойства.
		/// </summary>
		IIdentifierRequest Concept { get; set; }
	}
}
