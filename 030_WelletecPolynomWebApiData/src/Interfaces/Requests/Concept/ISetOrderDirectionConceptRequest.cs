namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.Concept;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса установки направления сортировки для вида свойства - назначения.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(SetOrderDirectionConceptRequest))]
	public interface ISetOrderDirectionConceptRequest : IWebApiRequest
	{
		/// <summary>
		/// Вид назначения.
		/// </summary>
		IIdentifiableObject ConceptAppointer { get; set; }

		/// <summary>
		/// Флаг обратного направления сортировки.
		/// </summary>
		bool IsReverseOrder { get; set; }
	}
}
