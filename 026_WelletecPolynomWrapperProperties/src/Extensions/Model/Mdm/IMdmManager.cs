/*
 * Declares MDM operations over property owners, definitions and values. These cover assigning
 * defaults for a concept, checking and performing type changes and value conversions, and
 * prevalidating a property change.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Mdm
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

    /// <summary>
    /// Реализация логики MDM. Они изменяют состояния объектов модели и могут выполнять с ними дополнительные операции.
    /// </summary>
	public interface IMdmManager
	{
		void AssignDefaults(IPropertyOwner propertyOwner, IContract concept);
		/// <summary>
		/// CanChangeType and CanConvertTo are the bool checks that pair with ChangeType and
		/// ConvertTo. ConvertTo takes the old type plus the new definition, while ChangeType takes
		/// the new type and returns a definition.
		/// </summary>
		bool CanChangeType(IPropertyDefinition propertyDefinition, PropertyDefinitionType newType);
		bool CanConvertTo(IPropertyDefinition propertyDefinition, PropertyDefinitionType newType);
		IPropertyValue ConvertTo(IPropertyValue propertyValue, PropertyDefinitionType oldType, IPropertyDefinition newPropertyDefinition);
		IPropertyDefinition ChangeType(IPropertyDefinition propertyDefinition, PropertyDefinitionType newType);
		/// <summary>
		/// This method takes the contract property and the proposed value proxy, and returns an
		/// IPropertyValueProxy.
		/// </summary>
		IPropertyValueProxy PrevalidatePropertyChanging(IContractProperty property, IPropertyValueProxy newValueProxy);
    }
}
