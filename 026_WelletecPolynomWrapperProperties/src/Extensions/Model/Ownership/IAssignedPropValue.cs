namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
	using Welletec.Polynom.Common.Subscriptions;
	using Welletec.Polynom.Engine.Common.Interfaces;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

	/// <summary>
	/// Интерфейс ссылки 1 ко многим из <code>IContractPropValue</code> и <code>IDirectPropValue</code> на значение свойства.
	/// </summary>
	public interface IAssignedPropValue
	{
		/// <summary>
		/// Значение свойства.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValue PropertyValue { get; set; }

		/// <summary>
		/// Единица измерения для свойств измеримого типа, для свойств остальных типов всегда равно <code>null</code>.
		/// </summary>
		Welletec.Polynom.Wrapper.Measurements.Extensions.Model.IMeasureUnit MeasureUnit { get; set; }
	}
}
