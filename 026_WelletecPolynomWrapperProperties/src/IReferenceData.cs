using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IReference persistence class.
/// </summary>
public partial interface IReferenceData :
    ILocationableObjectData,
    IAbleToHaveIdData,
    IOwnerScopeData,
    IAbleToHaveDescriptionData,
    IAbleToHaveIconData,
    IAbleToHaveNameData,
    IStructureItemData
{
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<ICatalogData> Catalogs { get; }
	/// <summary>
	/// Gets or sets documentCatalog role.
	/// </summary>
	public IDocumentCatalogData DocumentCatalog { get; set; }
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IReferenceEntryData> Entry { get; }
	/// <summary>
	/// Create a new link in Entry role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be created.</param>
	/// <returns>Created link object.</returns>
	public IReferenceEntryItemData EnsureRoleEntry(IReferenceEntryData obj);
	/// <summary>
	/// Gets a link from Entry role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be get.</param>
	/// <returns>Found link.</returns>
	public IReferenceEntryItemData GetRoleEntry(IReferenceEntryData obj);
	/// <summary>
	/// Removes a link from Entry role collection.
	/// </summary>
	/// <param name="obj">Other participant of the link to be removed.</param>
	/// <returns>true if remove operation was performed.</returns>
	public bool RemoveRoleEntry(IReferenceEntryData obj);
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IReferenceEntryItemData> ReferenceEntryItemData { get; }
	/// <summary>
	/// Gets or sets referencesManager role.
	/// </summary>
	public IReferencesManagerData ReferencesManager { get; set; }
	/// <summary>
	/// Gets or sets security role.
	/// </summary>
	public IReferenceSecurityData Security { get; set; }
	/// <summary>
	/// Gets or sets viewpointCatalog role.
	/// </summary>
	public IViewpointCatalogData ViewpointCatalog { get; set; }
}
