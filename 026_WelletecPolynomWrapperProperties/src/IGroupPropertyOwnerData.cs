/*
 * Declares a group property owner with a single settable multi-group owner node that can also be
 * cataloged in further multi-group nodes and attached to restricted lists. Both many-to-many
 * relations follow one pattern: a collection of the other side, a collection of association
 * objects, and Ensure, Get and Remove methods keyed by the other side.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IGroupPropertyOwnerData : ILocationableObjectData, IAbleToHaveIdData, IPropertyOwnerData, IPropertyValueOwnerData, ICustomPropertyValueOwnerData, IAbleToBeFavoriteData, IClassificationItemData, IAbleToHaveNameData, IAbleToHaveDescriptionData
    {
        ICoreObjectWrapperCollection<IMultiCatalogedItemData> MultiCatalogedItemData {get;}

        ICoreObjectWrapperCollection<IMultiGroupData> MultiCatalogNode {get;}

        /// <summary>
        /// The returned IMultiCatalogedItemData is the same type held in MultiCatalogedItemData,
        /// while Remove returns a bool.
        /// </summary>
        IMultiCatalogedItemData EnsureRoleMultiCatalogNode(IMultiGroupData obj);
        IMultiCatalogedItemData GetRoleMultiCatalogNode(IMultiGroupData obj);
        bool RemoveRoleMultiCatalogNode(IMultiGroupData obj);

        IMultiGroupData OwnerNode {get; set;}

        ICoreObjectWrapperCollection<IRestrictedListGroupPropertyOwnerData> RestrictedListGroupPropertyOwnerData {get;}

        ICoreObjectWrapperCollection<IRestrictedListData> RestrictedLists {get;}

        IRestrictedListGroupPropertyOwnerData EnsureRoleRestrictedLists(IRestrictedListData obj);
        IRestrictedListGroupPropertyOwnerData GetRoleRestrictedLists(IRestrictedListData obj);
        bool RemoveRoleRestrictedLists(IRestrictedListData obj);

        /// <summary>
        /// Three parameterless void members about notifications for the realized contract; as
        /// declared, nothing here ties disabling, enabling and emitting to any order.
        /// </summary>
        void DisableNotificationsRealizedContract();

        void EnableNotificationsRealizedContract();

        void EmitEventRealizedContractReset();
    }
}
