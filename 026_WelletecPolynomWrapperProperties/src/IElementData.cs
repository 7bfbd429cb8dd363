/*
 * Declares the data shape of an element that combines many owner and capability contracts, such as
 * documents, serial numbers, properties, names and favorites, and ties itself to viewpoints
 * through link objects.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties {
  public interface IElementData : IDocumentOwnerData, Welletec.Polynom.Wrapper.Common.IStringAttributeOwnerData, ISerialNumberOwnerData, IApplicableApiObjectData, IAbleToHaveUniqueIdData, IAbleToBeRecentData, ILinkableData, ILocationableObjectData, IGroupPropertyOwnerData, IAbleToHaveDescriptionData, IAbleToHaveNameData, IPropertyOwnerData, IPropertyValueOwnerData, ICustomPropertyValueOwnerData, IAbleToBeFavoriteData, IClassificationItemData {
    ICoreObjectWrapperCollection<IViewpointData> Viewpoint { get; }
    /// <summary>
    /// Ensure, Get and Remove take a viewpoint and act on the link object between it and this
    /// element; Viewpoint lists the viewpoints and ViewpointItemData the link objects themselves.
    /// </summary>
    IViewpointItemData EnsureRoleViewpoint(IViewpointData obj);
    IViewpointItemData GetRoleViewpoint(IViewpointData obj);
    bool RemoveRoleViewpoint(IViewpointData obj);
    #region Owned classes.
    ICoreObjectWrapperCollection<IViewpointItemData> ViewpointItemData { get; }
    #endregion
  }
}
