namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Interface IViewpointCatalog
    /// </summary>
    public interface IViewpointCatalog : IBaseCatalog
    {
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
