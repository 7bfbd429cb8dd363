namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ConceptPropertySource
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на обновление источника свойств.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(UpdateConceptPropertySourceRequest))]
	public interface IUpdateConceptPropertySourceRequest : IWebApiRequest
	{
        /// <summary>
        /// Источник.
        /// </summary>
        IIdentifiableObject ConceptPropertySource { get; set; }

		/// <summary>
		/// Новое Mandatory.
		/// </summary>
		Optional<bool> IsMandatory {  get; set; }

		/// <summary>
		/// Новое Hidden.
		/// </summary>
		Optional<bool> IsHidden { get; set; }

		/// <summary>
		/// Новое Special.
		/// </summary>
		Optional<bool> IsSpecial { get; set; }

		/// <summary>
		/// Новое Unique.
		/// </summary>
		Optional<bool> IsUnique { get; set; }

		/// <summary>
		/// Новое Indexable.
		/// </summary>
		Optional<bool> IsIndexable { get; set; }

		/// <summary>
		/// Новое Dynamic.
		/// </summary>
		Optional<bool> IsDynamic { get; set; }

		/// <summary>
		/// Новое DisplayedForSelection.
		/// </summary>
		Optional<bool> IsDisplayedForSelection { get; set; }

		/// <summary>
		/// Новое SetBeforeApplying.
		/// </summary>
		Optional<bool> IsSetBeforeApplying { get; set; }

		/// <summary>
		/// Новое ReadOnly.
		/// </summary>
		Optional<bool> IsReadOnly { get; set; }

		/// <summary>
		/// Новая Position.
		/// </summary>
		Optional<int> Position { get; set; }

		/// <summary>
		/// Новое DefaultIfEmpty.
		/// </summary>
		Optional<bool> IsDefaultIfEmpty { get; set; }

		/// <summary>
		/// Новая DefaultMeasureUnit.
		/// </summary>
		Optional<IIdentifiableObject> DefaultMeasureUnit { get; set; }

		/// <summary>
		/// Новый DefaultPropertyValue.
		/// </summary>
		Optional<IIdentifiableObject> DefaultPropertyValue { get; set; }

		/// <summary>
		/// Новое UsedInModelFamilyDefault.
		/// </summary>
		Optional<bool> IsUsedInModelFamiliesDefault { get; set; }

		/// <summary>
		/// Новое значение поля IsNameChangedManualy.
		/// </summary>
		Optional<bool> IsNameManuallySet { get; set; }
	}
}
