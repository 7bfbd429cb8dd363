namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Interface IViewpointGroup
    /// </summary>
    public interface IViewpointGroup : IBaseGroup, IViewpointGroupOwner, IStructureItemWithSecurity, IGroupWithSecurity, IPropertyOwnerScope, IDeleteableApiObject
    {
        /// <summary>
        /// Returns contained viewpoints
        /// </summary>
        IApiReadOnlyCollection<IViewpoint> Viewpoints { get; }
        /// <summary>
        /// Returns a parent viewpoint catalog
        /// </summary>
        IViewpointCatalog ParentCatalog { get; }
        /// <summary>
        /// The group's icon code
        /// </summary>
        int IconCode { get; set; }
        /// <summary>
        /// Returns a parent viewpoint group
        /// </summary>
        IViewpointGroup ParentGroup { get; }
        /// <summary>
        /// Creates viewpoint group
        /// </summary>
        IViewpointGroup CreateViewpointGroup(string name, int? iconCode = null, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent);
        /// <summary>
        /// Creates a view point
        /// </summary>
        IViewpoint CreateViewpoint(string name, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent, Protection protection = Protection.None);
        /// <summary>
        /// Copies the group to the other group owner with new name.
        /// The method is not recommended for group from library catalogs.
        /// Group from component libraries can be copied only to component libraries.
        /// </summary>
        /// <returns></returns>
        IViewpointGroup CopyTo(IViewpointGroupOwner groupOwner, string nameOfTheCopy, ClassificationCopyingOptions options = ClassificationCopyingOptions.None);
        /// <summary>
        /// Indicates if the group can be moved to the other group or the catalog
        /// </summary>
        bool CanMoveTo(IViewpointGroupOwner groupOwner);
        /// <summary>
        /// Moves the group to the other group or the catalog
        /// </summary>
        void MoveTo(IViewpointGroupOwner groupOwner);
    }
}
