using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IPropertyQualifier persistence class.
/// </summary>
public partial interface IPropertyQualifierData :
    IAbleToHaveIdData
{
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IComparingConditionDefinitionEndData> ComparingConditionDefinitionEnd { get; }
	/// <summary>
	/// Create a new link in ComparingConditionDefinitionEnd role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be created.</param>
	/// <returns>Created link object.</returns>
	public IComparingConditionDefinitionPropertyQualifier EnsureRoleComparingConditionDefinitionEnd(IComparingConditionDefinitionEndData obj);
	/// <summary>
	/// Gets a link from ComparingConditionDefinitionEnd role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be get.</param>
	/// <returns>Found link.</returns>
	public IComparingConditionDefinitionPropertyQualifier GetRoleComparingConditionDefinitionEnd(IComparingConditionDefinitionEndData obj);
	/// <summary>
	/// Removes a link from ComparingConditionDefinitionEnd role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be removed.</param>
	/// <returns>true if remove operation was performed.</returns>
	public bool RemoveRoleComparingConditionDefinitionEnd(IComparingConditionDefinitionEndData obj);
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IComparingConditionDefinitionPropertyQualifier> ComparingConditionDefinitionPropertyQualifier { get; }
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IPropertyImplementationData> PropertyImplementationData { get; }
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IPropertyValueOwnerData> PropValueOwnerImpl { get; }
	/// <summary>
	/// Create a new link in PropValueOwnerImpl role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be created.</param>
	/// <returns>Created link object.</returns>
	public IPropertyImplementationData EnsureRolePropValueOwnerImpl(IPropertyValueOwnerData obj);
	/// <summary>
	/// Gets a link from PropValueOwnerImpl role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be get.</param>
	/// <returns>Found link.</returns>
	public IPropertyImplementationData GetRolePropValueOwnerImpl(IPropertyValueOwnerData obj);
	/// <summary>
	/// Removes a link from PropValueOwnerImpl role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be removed.</param>
	/// <returns>true if remove operation was performed.</returns>
	public bool RemoveRolePropValueOwnerImpl(IPropertyValueOwnerData obj);
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<ITableSettingsData> StructureItemTableSettings { get; }
	/// <summary>
	/// Create a new link in StructureItemTableSettings role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be created.</param>
	/// <returns>Created link object.</returns>
	public ITableColumnDefinitionData EnsureRoleStructureItemTableSettings(ITableSettingsData obj);
	/// <summary>
	/// Gets a link from StructureItemTableSettings role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be get.</param>
	/// <returns>Found link.</returns>
	public ITableColumnDefinitionData GetRoleStructureItemTableSettings(ITableSettingsData obj);
	/// <summary>
	/// Removes a link from StructureItemTableSettings role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be removed.</param>
	/// <returns>true if remove operation was performed.</returns>
	public bool RemoveRoleStructureItemTableSettings(ITableSettingsData obj);
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<ITableColumnDefinitionData> TableColumnDefinitionData { get; }
}
