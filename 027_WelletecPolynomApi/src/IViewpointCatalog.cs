namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Interface IViewpointCatalog
    /// </summary>
    public interface IViewpointCatalog : IBaseCatalog, IViewpointGroupOwner
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        new string Name { get => ((IAbleToHaveName)this).Name; set => throw new NotSupportedException(); }
        string ClassId { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        bool IsReverseOrder { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.ICatalogSecurity Security { get => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IConceptAppointer SuperAppointer { get => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IHierarchicalTableSettings TableSettings { get => throw new NotSupportedException(); }
        bool TableSettingsAreOverriddenForCurrentUser { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IUserTableSettings TableSettingsForCurrentUser { get => throw new NotSupportedException(); }
        /// <summary>
        /// The root group of the catalog
        /// </summary>
        IReference Reference { get; }
        /// <summary>
        /// Creates viewpoint group
        /// </summary>
        /// <returns></returns>
        IViewpointGroup CreateViewpointGroup(string name, int? iconCode = null, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent);
    }
}
