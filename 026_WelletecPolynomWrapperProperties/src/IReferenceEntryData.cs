using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IReferenceEntry persistence class.
/// </summary>
public partial interface IReferenceEntryData :
    ICoreObject
{
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IReferenceData> EntryReference { get; }
	/// <summary>
	/// Create a new link in EntryReference role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be created.</param>
	/// <returns>Created link object.</returns>
	public IReferenceEntryItemData EnsureRoleEntryReference(IReferenceData obj);
	/// <summary>
	/// Gets a link from EntryReference role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be get.</param>
	/// <returns>Found link.</returns>
	public IReferenceEntryItemData GetRoleEntryReference(IReferenceData obj);
	/// <summary>
	/// Removes a link from EntryReference role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be removed.</param>
	/// <returns>true if remove operation was performed.</returns>
	public bool RemoveRoleEntryReference(IReferenceData obj);
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IReferenceEntryItemData> ReferenceEntryItemData { get; }
}
