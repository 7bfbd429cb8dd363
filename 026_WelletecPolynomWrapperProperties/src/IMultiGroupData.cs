using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IMultiGroup persistence class.
/// </summary>
public partial interface IMultiGroupData :
    IConceptAppointerData,
    IFormulaAppointerData,
    IReferenceEntryData,
    IGroupWithSecurityData,
    IStructureItemWithTableSettingsData,
    IAbleToHaveIconData,
    IAbleToHaveClassIdData,
    ILocationableObjectData,
    IBaseGroupData
{
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IGroupPropertyOwnerData> ChildElements { get; }
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IGroupPropertyOwnerData> MultiCatalogedElement { get; }
	/// <summary>
	/// Create a new link in MultiCatalogedElement role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be created.</param>
	/// <returns>Created link object.</returns>
	public IMultiCatalogedItemData EnsureRoleMultiCatalogedElement(IGroupPropertyOwnerData obj);
	/// <summary>
	/// Gets a link from MultiCatalogedElement role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be get.</param>
	/// <returns>Found link.</returns>
	public IMultiCatalogedItemData GetRoleMultiCatalogedElement(IGroupPropertyOwnerData obj);
	/// <summary>
	/// Removes a link from MultiCatalogedElement role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be removed.</param>
	/// <returns>true if remove operation was performed.</returns>
	public bool RemoveRoleMultiCatalogedElement(IGroupPropertyOwnerData obj);
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IMultiCatalogedItemData> MultiCatalogedItemData { get; }
}
