/*
 * Declares a classification item, the element that sits in a group of a standard reference. An
 * element carries property values, documents, links, viewpoints and extra location strings, and is
 * itself a serial-number owner. Viewpoints are tied to it through IViewpointItem records, handled
 * by an ensure, get and remove trio keyed by the viewpoint. Elements are created through
 * IGroup.CreateElement or the registry, and are found again through the registry by id, data
 * record, unique id or extra location.
 */
using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public interface IElement : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentOwner, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToHaveId, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.ISecuritableElement, Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes.IStringAttributeOwner, Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage.ISerialNumberOwner, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability.IApplicableApiObject, Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds.IAbleToHaveUniqueId, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IGroupPropertyOwner, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveChangeableName, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites.IAbleToBeFavorite, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IClassificationItem, Welletec.Polynom.Wrapper.Security.Extensions.Model.Recent.IAbleToBeRecent, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Locations.IAbleToHaveElementFactoryLocation, IModelObject, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner, Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject, IObjectWithCalculatableRight, Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseGroupMember, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveName, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveDescription, IInNeedToCompleteCreate, IDeleteable, IDeleteableWithPreparing
    {
        Welletec.Polynom.Wrapper.Properties.IElementData Data { get; }
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope> LinkableScopes { get; }
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinitionEnd> LinkableEnds { get; }
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpoint> Viewpoints { get; }
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpoint> Viewpoint { get; }
        // Holds the IViewpointItem records that EnsureRoleViewpoint, GetRoleViewpoint and
        // RemoveRoleViewpoint work on.
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointItem> ViewpointItemData { get; }
        // Each extra location is held as an IStringAttribute; the registry's
        // GetClassificationItemByExtraLocation looks an element up by such a string.
        IModelCollection<Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes.IStringAttribute> ExtraLocations { get; }
        // Settable link to the containing group; from the group side the same relation is exposed
        // as IGroup.Elements.
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup OwnerGroup { get; set; }
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.OwnerProperties TileImageProperties { get; }
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinitionEnd> AvailableLinkDefinitionEndsForCompatibilitySearch { get; }
        // Ensure, get and remove form a trio keyed by a viewpoint, each dealing with the
        // IViewpointItem that ties obj to this element; remove reports its outcome as a bool.
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointItem EnsureRoleViewpoint(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpoint obj);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointItem GetRoleViewpoint(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpoint obj);
        bool RemoveRoleViewpoint(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpoint obj);
        // Takes one location string and returns the IStringAttribute created for it, the same type
        // ExtraLocations holds.
        Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes.IStringAttribute AddExtraLocation(string value);
        IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.IConcept> BuiltInConcepts();
        void DocumentAdd(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocument document);
        void ViewpointAdd(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpoint viewpoint);
        // dstOwner may be any IPropertyOwner, which includes a group as well as another element;
        // callback is passed along for protection checks.
        void CopyLinkedPropertyValues(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner dstOwner, ICheckProtectionCallback callback);
        // Unlike the LinkableEnds property, this takes a ScopeTemporaryCacheInformation from the
        // caller and returns a lazy IEnumerable, so one scope cache can be reused across many
        // elements.
        IEnumerable<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinitionEnd> CalculateLinkableEnds(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ScopeTemporaryCacheInformation scopesCache);
    }
}
