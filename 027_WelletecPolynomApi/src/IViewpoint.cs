namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Interface IViewpoint
    /// </summary>
    public interface IViewpoint : IDeleteableApiObject, IPropertyOwner, IPropertyValueOwner, IAbleToHaveId, IBaseGroupMember, ILocateableApiObject,
        ISerialNumberOwner, IAbleToHaveUniqueId, IAbleToHaveChangeableName, IAbleToHaveName, IAbleToHaveDescription, IAbleToBeFavorite, IAbleToHaveElementFactoryLocation, IAbleToBeRecent
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        bool CanMoveTo(global::Welletec.Polynom.Api.IFavoritesStructureItem targetStructureItem) => throw new NotSupportedException();
        bool IsInFavorites { get => throw new NotSupportedException(); }
        void MoveTo(global::Welletec.Polynom.Api.IFavoritesStructureItem targetStructureItem) => throw new NotSupportedException();
        /// <summary>
        /// Returns the viewpoint group which owns the viewpoint
        /// </summary>
        IViewpointGroup OwnerGroup { get; set; }
        /// <summary>
        /// Return linked elements
        /// </summary>
        IApiReadOnlyCollection<IElement> Elements { get; }
        /// <summary>
        /// Links element to viewpoint
        /// </summary>
        void LinkElement(IElement element);
        /// <summary>
        /// Links elements to viewpoint
        /// </summary>
        void LinkElements(IEnumerable<IElement> elements);
        /// <summary>
        /// Unlinks element from viewpoint
        /// </summary>
        void UnlinkElement(IElement element);
        /// <summary>
        /// Unlinks elements from viewpoint
        /// </summary>
        void UnlinkElements(IEnumerable<IElement> elements);
        /// <summary>
        /// Copies the viewpoint to the other group with new name.
        /// The method is not recommended for viewpoint from library catalogs.
        /// Viewpoint from component libraries can be copied only to component libraries.
        /// </summary>
        /// <returns></returns>
        IViewpoint CopyTo(IViewpointGroup destinationGroup, string nameOfTheCopy, ClassificationItemCopyingOptions options = ClassificationItemCopyingOptions.None);
        /// <summary>
        /// Returns the preview path of view point file. If view point is an EdmDoc, the macro will be executed in MechView.
        /// </summary>
        /// <param name="customParameterValues">A dictionary of custom property source and custom value</param>
        /// <returns>View point preview path</returns>
        string GetPreviewPath(IDictionary<IContractPropertySource, IPropertyValueData> customParameterValues = null);
        /// <summary>
        /// Returns the path of a specific file format of a view point file. If view point is an EdmDoc, the macro will be executed in MechView.
        /// </summary>
        /// <param name="fileFormat">A specific format</param>
        /// <param name="customParameterValues">A dictionary of custom property source and custom value</param>
        /// <returns>View point recieved path</returns>
        string GetSpecificFormatPath(ViewpointFileFormat fileFormat, IDictionary<IContractPropertySource, IPropertyValueData> customParameterValues = null);
    }
}
