using System;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IPropertySource persistence class.
/// </summary>
public partial interface IPropertySourceData :
    IAbleToHaveAbsoluteCodeData,
    IPersistentSubscriberData,
    IAbleToHaveIdData
{
	/// <summary>
	/// Gets or sets bigHash attribute.
	/// </summary>
	public Guid BigHash { get; set; }
	/// <summary>
	/// Gets or sets hash attribute.
	/// </summary>
	public int Hash { get; set; }
	/// <summary>
	/// Gets or sets propertyState attribute.
	/// </summary>
	public PropertySourceState PropertyState { get; set; }
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IContractPropertySourceData> ContractPropertySources { get; }
	/// <summary>
	/// Gets or sets linkDefinitionEnd role.
	/// </summary>
	public ILinkDefinitionEndData LinkDefinitionEnd { get; set; }
	/// <summary>
	/// Gets or sets linkedConceptPropertySource role.
	/// </summary>
	public IConceptPropertySourceData LinkedConceptPropertySource { get; set; }
	/// <summary>
	/// Gets or sets ownerContract role.
	/// </summary>
	public IContractData OwnerContract { get; set; }
	/// <summary>
	/// Gets or sets propertyDefinition role.
	/// </summary>
	public IPropertyDefinitionData PropertyDefinition { get; set; }
}
