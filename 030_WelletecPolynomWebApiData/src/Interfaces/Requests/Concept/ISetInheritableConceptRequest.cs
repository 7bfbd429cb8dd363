namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept
{
	using System.Text.Json.Serialization;
    using Welletec.Polynom.Web.Api.Data.Requests.Concept;
    using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
    using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса установки наследования для вида свойства.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(SetInheritableConceptRequest))]
	public interface ISetInheritableConceptRequest : IWebApiRequest
	{
		/// <summary>
		/// Вид свойства.
		/// </summary>
		IIdentifiableObject AppointedConcept { get; set; }

		/// <summary>
		/// Флаг установки наследования для вида свойства.
		/// </summary>
		bool IsInheritable { get; set; }
	}
}
