namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
	using Welletec.Polynom.Wrapper.Common.Extensions.Model;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

	/// <summary>
	/// Работа со значениями свойств элемента.
	/// </summary>
	public interface ICustomPropertyValueOwnerBehavior
	{
        /// <summary>
        /// Все данные значений свойств.
        /// </summary>
		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<IDirectPropValue> DirectPropValueData{ get; }

        /// <summary>
        /// Все данные определений свойств.
        /// </summary>
		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition> PropDef { get; }

        /// <summary>
        /// Returns the direct value for a definition, creating it when absent; GetRolePropDef only
        /// looks it up.
        /// </summary>
        IDirectPropValue EnsureRolePropDef(Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition obj);
        IDirectPropValue GetRolePropDef(Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition obj);
        /// <summary>
        /// Returns whether the value for the definition was removed.
        /// </summary>
        bool RemoveRolePropDef(Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition obj);
		/// <summary>
		/// Создает и назначает значение для свойства.
		/// </summary>
		/// <param name="propertyDefinition">определение свойства</param>
		/// <param name="contract">концепция, в которой выполняется назначение, <code>null</code> для прямой концепции</param>
		/// <param name="proxy">прокси значения</param>
		/// <returns>назначенное значение</returns>
		IPropertyValue AssignPropertyValue(Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition propertyDefinition, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract contract, Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.IPropertyValueProxy proxy);
	}
}
