using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IPropValue persistence class.
/// </summary>
public partial interface IPropValueData :
    ICoreObject
{
	/// <summary>
	/// Gets or sets hash attribute.
	/// </summary>
	public int Hash { get; set; }
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValues { get; }
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValues { get; }
	/// <summary>
	/// Gets or sets propDef role.
	/// </summary>
	public IPropertyDefinitionData PropDef { get; set; }
}
