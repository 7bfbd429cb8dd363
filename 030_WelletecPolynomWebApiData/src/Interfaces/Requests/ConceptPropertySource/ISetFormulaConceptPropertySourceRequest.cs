namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ConceptPropertySource
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на установку формулы для свойства.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(SetFormulaConceptPropertySourceRequest))]
	public interface ISetFormulaConceptPropertySourceRequest : IWebApiRequest
	{
		/// <summary>
		/// Вид источника.
		/// </summary>
		IIdentifiableObject ConceptPropertySource { get; set; }

		/// <summary>
		/// Объект-владелец свойства.
		/// </summary>
		IIdentifiableObject PropertyOwner { get; set; }

        /// <summary>
        /// Формула вычисления значений свойства.
        /// </summary>
        IIdentifiableObject Formula { get; set; }
	}
}
