using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IPropertyImplementation persistence class.
/// </summary>
public partial interface IPropertyImplementationData :
    ICoreObject
{
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IPropertyImplementationData> ClonedImpls { get; }
	/// <summary>
	/// Gets or sets linkMember role.
	/// </summary>
	public ILinkInstanceData LinkMember { get; set; }
	/// <summary>
	/// Gets or sets originImpl role.
	/// </summary>
	public IPropertyImplementationData OriginImpl { get; set; }
	/// <summary>
	/// Gets or sets propertyQualifier role.
	/// </summary>
	public IPropertyQualifierData PropertyQualifier { get; set; }
	/// <summary>
	/// Gets or sets propValueOwnerImpl role.
	/// </summary>
	public IPropertyValueOwnerData PropValueOwnerImpl { get; set; }
}
