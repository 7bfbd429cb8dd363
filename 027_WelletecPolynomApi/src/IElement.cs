using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;

namespace Welletec.Polynom.Api;

/// <summary>
/// An element that owns properties, documents, serial numbers and viewpoints and can be linked or
/// marked as a favourite.
/// </summary>
public interface IElement : IGroupPropertyOwner
    , IDocumentOwner
    , ISerialNumberOwner
    , IApplicableApiObject, IAbleToBeRecent, IAbleToBeFavorite
    , ILinkable
    , IAbleToHaveElementFactoryLocation
{
    IApiReadOnlyCollection<IViewpoint> Viewpoints { get; }
    IApiReadOnlyCollection<IStringAttribute> ExtraLocations { get; }
    /// <summary>
    /// The setter is obsolete; use MoveTo to change the owning group.
    /// </summary>
    new IGroup? OwnerGroup { get; [Obsolete("Became obsolete in version 24")] set; }
    IElement CopyTo(IGroup destinationGroup, string nameOfTheCopy, ClassificationItemCopyingOptions options = ClassificationItemCopyingOptions.None);
    void LinkViewpoint(IViewpoint viewpoint);
    void LinkViewpoints(IEnumerable<IViewpoint> viewpoints);
    void UnlinkViewpoint(IViewpoint viewpoint);
    void UnlinkViewpoints(IEnumerable<IViewpoint> viewpoints);
    string? GetBOSimpleLocation();
    IStringAttribute CreateExtraLocation(string extraLocation);
    /// <summary>
    /// Call CanMoveTo first to check that destinationGroup will accept this element.
    /// </summary>
    void MoveTo(IGroup destinationGroup);
    bool CanMoveTo(IGroup destinationGroup);
    IApiReadOnlyCollection<ILinkDefinitionEnd> AvailableLinkDefinitionEndsForCompatibilitySearch { get; }
}
