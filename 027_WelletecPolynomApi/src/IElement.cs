/*
 * Declares an element that sits in a group and takes its property, document, serial-number, link,
 * favorite and location roles from its base interfaces. On top of those it adds viewpoint linking,
 * extra locations, and copying or moving into another group.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;

namespace Welletec.Polynom.Api;

public interface IElement : IGroupPropertyOwner
    , IDocumentOwner
    , ISerialNumberOwner
    , IApplicableApiObject, IAbleToBeRecent, IAbleToBeFavorite
    , ILinkable, ILocateableApiObject
    , IAbleToHaveElementFactoryLocation, IDeleteableApiObject
{
    // Read by the application server on its in-process objects (the wrapper member of the same name).
    string Description { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    /// <summary>
    /// Like the members above, these defaulted members throw NotSupportedException unless the
    /// implementing class supplies its own body.
    /// </summary>
    bool IsInFavorites { get => throw new NotSupportedException(); }
    global::Welletec.Polynom.Api.IElement LinkedElement { get => throw new NotSupportedException(); }
    string UniqueId { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    /// <summary>
    /// Both tree factories default their options to the zero value of the options enum.
    /// showMultiplicities defaults to null.
    /// </summary>
    global::Welletec.Polynom.Api.ILinkableEndsTree CreateLinkableEndsTree(global::Welletec.Polynom.Api.LinkDefClassificationTreeOptions options = (global::Welletec.Polynom.Api.LinkDefClassificationTreeOptions)0, global::System.Collections.Generic.ISet<global::Welletec.Polynom.Api.LinkEndMultiplicity> showMultiplicities = default) => throw new NotSupportedException();
    global::Welletec.Polynom.Api.IElementLinksTree CreateLinksTree(global::Welletec.Polynom.Api.ElementLinksTreeOptions options = (global::Welletec.Polynom.Api.ElementLinksTreeOptions)0) => throw new NotSupportedException();
    IApiReadOnlyCollection<ILink> Links { get; }
    IApiReadOnlyCollection<IViewpoint> Viewpoints { get; }
    IApiReadOnlyCollection<IStringAttribute> ExtraLocations { get; }
    /// <summary>
    /// This is redeclared with new to give the inherited owner group the nullable IGroup type. Its
    /// setter is marked obsolete, and MoveTo and CanMoveTo below take a destination group instead.
    /// </summary>
    new IGroup? OwnerGroup { get; [Obsolete("Became obsolete in version 24")] set; }
    /// <summary>
    /// The copy goes into the given group under a new name, and optional flags adjust what is
    /// copied.
    /// </summary>
    IElement CopyTo(IGroup destinationGroup, string nameOfTheCopy, ClassificationItemCopyingOptions options = ClassificationItemCopyingOptions.None);
    void LinkViewpoint(IViewpoint viewpoint);
    /// <summary>
    /// Plural overloads take an enumerable, so a batch of viewpoints can be linked or unlinked in
    /// one call.
    /// </summary>
    void LinkViewpoints(IEnumerable<IViewpoint> viewpoints);
    void UnlinkViewpoint(IViewpoint viewpoint);
    void UnlinkViewpoints(IEnumerable<IViewpoint> viewpoints);
    string? GetBOSimpleLocation();
    IStringAttribute CreateExtraLocation(string extraLocation);
    void MoveTo(IGroup destinationGroup);
    bool CanMoveTo(IGroup destinationGroup);
    IApiReadOnlyCollection<ILinkDefinitionEnd> AvailableLinkDefinitionEndsForCompatibilitySearch { get; }
}
