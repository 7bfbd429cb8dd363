using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IPropertyDefinition persistence class.
/// </summary>
public partial interface IPropertyDefinitionData :
    IPropertyQualifierData,
    IAbleToHaveNameData,
    ICatalogedDefinitionData,
    ILocationableObjectData,
    IAbleToHaveCodeData,
    IHavingSiblingsData,
    IPersistentPublisherData,
    IStringAttributeOwnerData
{
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<ICustomPropertyValueOwnerData> DirectOwner { get; }
	/// <summary>
	/// Create a new link in DirectOwner role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be created.</param>
	/// <returns>Created link object.</returns>
	public IDirectPropValueData EnsureRoleDirectOwner(ICustomPropertyValueOwnerData obj);
	/// <summary>
	/// Gets a link from DirectOwner role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be get.</param>
	/// <returns>Found link.</returns>
	public IDirectPropValueData GetRoleDirectOwner(ICustomPropertyValueOwnerData obj);
	/// <summary>
	/// Removes a link from DirectOwner role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be removed.</param>
	/// <returns>true if remove operation was performed.</returns>
	public bool RemoveRoleDirectOwner(ICustomPropertyValueOwnerData obj);
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValueData { get; }
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IPropertySourceData> InPropertySources { get; }
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<ISimpleConditionData> InSearchConditions { get; }
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IPropValueData> PropValues { get; }
}
