/*
 * Declares the data contracts for restricted lists, RTF and string property values, scopes, search
 * conditions, serial numbers, set properties, stored conditions, structure security and table
 * column settings. Each interface extends ICoreObject together with the access-control,
 * identification, state-ownership and publish/subscribe interfaces, so any of them can be handled
 * as a generic core object. Many-to-many relations follow one shape: a read-only collection of the
 * far end, a read-only collection of link objects, and Ensure/Get/Remove methods that take a
 * far-end object and return the link type or a bool. Where the link type is declared here, it
 * exposes both ends as settable single-object properties.
 */
using System;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Security;
namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Restricted-list object that also carries code, name, description and sibling data through
    /// its base interfaces. It joins group property owners and roles through the link types
    /// IRestrictedListGroupPropertyOwnerData and IRestrictedListRoleData.
    /// </summary>
    public interface IRestrictedListData : IAbleToHaveCodeData, IAbleToHaveAbsoluteCodeData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, IHavingSiblingsData, IAbleToHaveNameData, IAbleToHaveDescriptionData, IAwaiterOfRoleCreationEventData
    {
        string Code
        {
            get;
            set;
        }
        int Code_H1
        {
            get;
            set;
        }
        Guid Code_H2
        {
            get;
            set;
        }
        bool DefaultValue
        {
            get;
            set;
        }
        bool IsMandatory
        {
            get;
            set;
        }
        /// <summary>
        /// Far-end view of the group-property-owner relation; it has no setter, so membership
        /// changes go through the Ensure/Remove methods below.
        /// </summary>
        ICoreObjectWrapperCollection<IGroupPropertyOwnerData> GroupPropertyOwners
        {
            get;
        }
        /// <summary>
        /// Takes a group property owner and returns the link object, whose GroupPropertyOwners and
        /// RestrictedLists properties point at the two ends.
        /// </summary>
        IRestrictedListGroupPropertyOwnerData EnsureRoleGroupPropertyOwners(IGroupPropertyOwnerData obj);
        IRestrictedListGroupPropertyOwnerData GetRoleGroupPropertyOwners(IGroupPropertyOwnerData obj);
        /// <summary>
        /// Returns a bool rather than the link object, so callers learn only whether a removal took
        /// place.
        /// </summary>
        bool RemoveRoleGroupPropertyOwners(IGroupPropertyOwnerData obj);
        /// <summary>
        /// Link objects for the same relation that GroupPropertyOwners lists from the owner side.
        /// </summary>
        ICoreObjectWrapperCollection<IRestrictedListGroupPropertyOwnerData> RestrictedListGroupPropertyOwnerData
        {
            get;
        }
        ICoreObjectWrapperCollection<IRestrictedListRoleData> RestrictedListRoleData
        {
            get;
        }
        /// <summary>
        /// Roles on the far side of IRestrictedListRoleData; EnsureRoleRoles, GetRoleRoles and
        /// RemoveRoleRoles below manage it the same way as the group-owner relation.
        /// </summary>
        ICoreObjectWrapperCollection<IRoleData> Roles
        {
            get;
        }
        IRestrictedListRoleData EnsureRoleRoles(IRoleData obj);
        IRestrictedListRoleData GetRoleRoles(IRoleData obj);
        bool RemoveRoleRoles(IRoleData obj);
    }
    /// <summary>
    /// Link type between a group property owner and a restricted list. Both properties hold single
    /// objects despite their plural names.
    /// </summary>
    public interface IRestrictedListGroupPropertyOwnerData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        IGroupPropertyOwnerData GroupPropertyOwners
        {
            get;
            set;
        }
        IRestrictedListData RestrictedLists
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Link between a restricted list and a role that is itself one end of another relation, with
    /// IRestrictedListUserOptionsData. Its back reference is the singular RestrictedList, unlike
    /// RestrictedLists on the group-owner link.
    /// </summary>
    public interface IRestrictedListRoleData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        ICoreObjectWrapperCollection<IRestrictedListUserOptionsData> AdditionalUserOptions
        {
            get;
        }
        /// <summary>
        /// Returns the same IAdditionalUserOptionsRestrictedListRolesData type that
        /// IRestrictedListUserOptionsData.EnsureRoleRestrictedListRoles returns, so both sides work
        /// on one shared set of link objects.
        /// </summary>
        IAdditionalUserOptionsRestrictedListRolesData EnsureRoleAdditionalUserOptions(IRestrictedListUserOptionsData obj);
        IAdditionalUserOptionsRestrictedListRolesData GetRoleAdditionalUserOptions(IRestrictedListUserOptionsData obj);
        bool RemoveRoleAdditionalUserOptions(IRestrictedListUserOptionsData obj);
        ICoreObjectWrapperCollection<IAdditionalUserOptionsRestrictedListRolesData> AdditionalUserOptionsRestrictedListRolesData
        {
            get;
        }
        IRestrictedListData RestrictedList
        {
            get;
            set;
        }
        IRoleData Roles
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Opposite end of the relation from IRestrictedListRoleData, adding two restricted-list flags
    /// to the inherited additional-user-options data.
    /// </summary>
    public interface IRestrictedListUserOptionsData : IAdditionalUserOptionsData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        /// <summary>
        /// The two flags have independent setters, and nothing in this contract stops both from
        /// being true at once.
        /// </summary>
        bool IsSuitableForAllRestrictedLists
        {
            get;
            set;
        }
        bool IsWithoutAllRestrictedLists
        {
            get;
            set;
        }
        ICoreObjectWrapperCollection<IAdditionalUserOptionsRestrictedListRolesData> AdditionalUserOptionsRestrictedListRolesData
        {
            get;
        }
        ICoreObjectWrapperCollection<IRestrictedListRoleData> RestrictedListRoles
        {
            get;
        }
        IAdditionalUserOptionsRestrictedListRolesData EnsureRoleRestrictedListRoles(IRestrictedListRoleData obj);
        IAdditionalUserOptionsRestrictedListRolesData GetRoleRestrictedListRoles(IRestrictedListRoleData obj);
        bool RemoveRoleRestrictedListRoles(IRestrictedListRoleData obj);
    }
    /// <summary>
    /// Property value holding an RTF string and a text string side by side. The setters are
    /// independent, so the contract does not keep the two values in step.
    /// </summary>
    public interface IRtfPropertyValueData : IPropValueData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        string RtfValue
        {
            get;
            set;
        }
        Guid Signature
        {
            get;
            set;
        }
        string TextValue
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Scope that also implements IOwnerScopeData, so it can be assigned to
    /// IStoredConditionData.OwnerScope. It links to link definition ends through
    /// ILinkDefinitionEndScopeData.
    /// </summary>
    public interface IScopeData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, IOwnerScopeData
    {
        ICoreObjectWrapperCollection<ILinkDefinitionEndData> LinkDefinitionEnds
        {
            get;
        }
        ILinkDefinitionEndScopeData EnsureRoleLinkDefinitionEnds(ILinkDefinitionEndData obj);
        ILinkDefinitionEndScopeData GetRoleLinkDefinitionEnds(ILinkDefinitionEndData obj);
        bool RemoveRoleLinkDefinitionEnds(ILinkDefinitionEndData obj);
        ICoreObjectWrapperCollection<ILinkDefinitionEndScopeData> LinkDefinitionEndScopeData
        {
            get;
        }
    }
    /// <summary>
    /// Target that simple conditions refer to through ISimpleConditionData.SearchConditionTarget.
    /// ITablePropertyDefinitionColumnData implements it, so a table column can serve as that
    /// target.
    /// </summary>
    public interface ISearchConditionTargetQualifierData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        ICoreObjectWrapperCollection<ISimpleConditionData> InPropertyConditions
        {
            get;
        }
    }
    /// <summary>
    /// Holder of exactly one serial-numbers object. ISerialNumbersData.SerialNumberOwner gives the
    /// back reference.
    /// </summary>
    public interface ISerialNumberOwnerData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        ISerialNumbersData SerialNumbers
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Four int numbers declared alongside four object references. The interface ties no number to
    /// any reference, so setting one does not update the other here.
    /// </summary>
    public interface ISerialNumbersData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        int CatalogNumber
        {
            get;
            set;
        }
        int GroupNumber
        {
            get;
            set;
        }
        int ReferenceNumber
        {
            get;
            set;
        }
        int VaultNumber
        {
            get;
            set;
        }
        IBaseCatalogData Catalog
        {
            get;
            set;
        }
        IBaseGroupData Group
        {
            get;
            set;
        }
        IReferenceData Reference
        {
            get;
            set;
        }
        ISerialNumberOwnerData SerialNumberOwner
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Set property definition that, beyond its long chain of definition, code and naming bases,
    /// adds only the read-only Items collection.
    /// </summary>
    public interface ISetPropertyDefinitionData : ISimpleRowPropertyDefinitionData, IRowPropertyDefinitionData, IPropertyDefinitionData, IPropertyQualifierData, IAbleToHaveIdData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, IAbleToHaveNameData, ICatalogedDefinitionData, IDefinitionData, ILocationableObjectData, IAbleToHaveCodeData, IAbleToHaveAbsoluteCodeData, IHavingSiblingsData, IPersistentPublisherData, IAbleToHaveDescriptionData, IStringAttributeOwnerData
    {
        ICoreObjectWrapperCollection<ISetPropertyDefinitionItemData> Items
        {
            get;
        }
    }
    /// <summary>
    /// Item of a set property definition. PropertyDefinition points back to its owning definition,
    /// and its relation to set property values goes through ISetPropertyValueItemData.
    /// </summary>
    public interface ISetPropertyDefinitionItemData : ISimpleRowPropertyDefinitionItemData, IRowPropertyDefinitionItemData, IAbleToHaveIdData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        ISetPropertyDefinitionData PropertyDefinition
        {
            get;
            set;
        }
        ICoreObjectWrapperCollection<ISetPropertyValueItemData> SetPropertyValueItemData
        {
            get;
        }
        ICoreObjectWrapperCollection<ISetPropertyValueData> SetPropertyValues
        {
            get;
        }
        /// <summary>
        /// Counterpart of ISetPropertyValueData.EnsureRoleInnerItems, returning the same link type
        /// from the definition-item side.
        /// </summary>
        ISetPropertyValueItemData EnsureRoleSetPropertyValues(ISetPropertyValueData obj);
        ISetPropertyValueItemData GetRoleSetPropertyValues(ISetPropertyValueData obj);
        bool RemoveRoleSetPropertyValues(ISetPropertyValueData obj);
    }
    /// <summary>
    /// Set property value whose chosen definition items are reached through InnerItems and the
    /// ISetPropertyValueItemData link objects.
    /// </summary>
    public interface ISetPropertyValueData : ISimpleRowPropertyValueData, IRowPropertyValueData, IPropValueData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        ICoreObjectWrapperCollection<ISetPropertyDefinitionItemData> InnerItems
        {
            get;
        }
        ISetPropertyValueItemData EnsureRoleInnerItems(ISetPropertyDefinitionItemData obj);
        ISetPropertyValueItemData GetRoleInnerItems(ISetPropertyDefinitionItemData obj);
        bool RemoveRoleInnerItems(ISetPropertyDefinitionItemData obj);
        ICoreObjectWrapperCollection<ISetPropertyValueItemData> SetPropertyValueItemData
        {
            get;
        }
    }
    /// <summary>
    /// Link between one set definition item (InnerItems) and one set property value
    /// (SetPropertyValues). Both hold single objects despite their plural names.
    /// </summary>
    public interface ISetPropertyValueItemData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        ISetPropertyDefinitionItemData InnerItems
        {
            get;
            set;
        }
        ISetPropertyValueData SetPropertyValues
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Condition on one property definition that also implements ICustomConditionData and
    /// IOwnerScopeData. It can therefore be stored as IStoredConditionData.CustomCondition and used
    /// as an owner scope.
    /// </summary>
    public interface ISimpleConditionData : ISinglePropertyValueOwnerData, ICustomPropertyValueOwnerData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, ICustomConditionData, IAbleToHaveIdData, IOwnerScopeData
    {
        /// <summary>
        /// Operation and Options are plain ints, and this contract declares no allowed values or
        /// range for them.
        /// </summary>
        int Operation
        {
            get;
            set;
        }
        int Options
        {
            get;
            set;
        }
        IContractData Contract
        {
            get;
            set;
        }
        IPropertyDefinitionData PropertyDefinition
        {
            get;
            set;
        }
        ISearchConditionTargetQualifierData SearchConditionTarget
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Row definition item carrying a string Value. ISetPropertyDefinitionItemData inherits it, so
    /// every set item has one.
    /// </summary>
    public interface ISimpleRowPropertyDefinitionItemData : IRowPropertyDefinitionItemData, IAbleToHaveIdData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        string Value
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Named stored condition that holds one custom condition and one owner scope. Both can be, for
    /// example, an ISimpleConditionData, since that type implements both interfaces.
    /// </summary>
    public interface IStoredConditionData : IStoredConditionFromSecurityData, IAbleToHaveNameData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, IAbleToHaveIdData
    {
        /// <summary>
        /// BigHash and Hash are plain settable values here. Nothing in the interface computes them
        /// from the condition or checks them against it.
        /// </summary>
        Guid BigHash
        {
            get;
            set;
        }
        int Hash
        {
            get;
            set;
        }
        ICustomConditionData CustomCondition
        {
            get;
            set;
        }
        IOwnerScopeData OwnerScope
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Property value whose content is a single string.
    /// </summary>
    public interface IStringPropertyValueData : IPropValueData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        string Value
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Role's rights for one concept within a structure's security. Read and ReadWrite are
    /// independent booleans, and the contract does not link them.
    /// </summary>
    public interface IStructureConceptRightData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        Guid BigHash
        {
            get;
            set;
        }
        int Hash
        {
            get;
            set;
        }
        bool Read
        {
            get;
            set;
        }
        bool ReadWrite
        {
            get;
            set;
        }
        IStructureConceptSecurityData Security
        {
            get;
            set;
        }
        IRoleData Subject
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Link between a structure security object and a concept, as returned by
    /// IStructureSecurityData.EnsureRoleSecurityConcept. It also owns its own Rights collection of
    /// per-role concept rights.
    /// </summary>
    public interface IStructureConceptSecurityData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        ICoreObjectWrapperCollection<IStructureConceptRightData> Rights
        {
            get;
        }
        IConceptData SecurityConcept
        {
            get;
            set;
        }
        IStructureSecurityData StructureSecurity
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Structure item whose table settings come as one inheritable settings object plus per-user
    /// entries. The per-user entries are IUserTableSettingsData links managed by EnsureRoleUser,
    /// GetRoleUser and RemoveRoleUser.
    /// </summary>
    public interface IStructureItemWithTableSettingsData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        IInheritableTableSettingsData TableSettings
        {
            get;
            set;
        }
        ICoreObjectWrapperCollection<IUserData> User
        {
            get;
        }
        IUserTableSettingsData EnsureRoleUser(IUserData obj);
        IUserTableSettingsData GetRoleUser(IUserData obj);
        bool RemoveRoleUser(IUserData obj);
        ICoreObjectWrapperCollection<IUserTableSettingsData> UserTableSettingsData
        {
            get;
        }
    }
    /// <summary>
    /// Role's rights on a structure. It adds CreatingDeleting to the Read and ReadWrite flags found
    /// on IStructureConceptRightData, with each flag set independently.
    /// </summary>
    public interface IStructureRightData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        Guid BigHash
        {
            get;
            set;
        }
        bool CreatingDeleting
        {
            get;
            set;
        }
        int Hash
        {
            get;
            set;
        }
        bool Read
        {
            get;
            set;
        }
        bool ReadWrite
        {
            get;
            set;
        }
        IStructureSecurityData Security
        {
            get;
            set;
        }
        IRoleData Subject
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Structure security holding the structure-level rights directly. Per-concept security is
    /// reached through IStructureConceptSecurityData links.
    /// </summary>
    public interface IStructureSecurityData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        ICoreObjectWrapperCollection<IStructureRightData> Rights
        {
            get;
        }
        ICoreObjectWrapperCollection<IConceptData> SecurityConcept
        {
            get;
        }
        IStructureConceptSecurityData EnsureRoleSecurityConcept(IConceptData obj);
        IStructureConceptSecurityData GetRoleSecurityConcept(IConceptData obj);
        bool RemoveRoleSecurityConcept(IConceptData obj);
        ICoreObjectWrapperCollection<IStructureConceptSecurityData> StructureConceptSecurityData
        {
            get;
        }
    }
    /// <summary>
    /// Column definition tied to a property qualifier, a measure unit and the owning table
    /// settings.
    /// </summary>
    public interface ITableColumnDefinitionData : IAbleToHaveIdData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
        /// <summary>
        /// Width is a bare int with no unit or range declared by this contract.
        /// </summary>
        int Width
        {
            get;
            set;
        }
        IMeasureUnitData InnerMeasureUnit
        {
            get;
            set;
        }
        IPropertyQualifierData PropertyQualifier
        {
            get;
            set;
        }
        ITableSettingsData StructureItemTableSettings
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Table property column that combines property qualifier, value owner, formula target and
    /// search-condition target roles. It joins table property values through
    /// ITablePropertyValueColumnData.
    /// </summary>
    public interface ITablePropertyDefinitionColumnData : IContractPropertySourceData, IAbleToHaveConflictData, ISinglePropertyValueOwnerData, ICustomPropertyValueOwnerData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, IPropertyQualifierData, IAbleToHaveIdData, IAbleToHaveAbsoluteCodeData, IPersistentPublisherData, IFormulaTargetQualifierData, ISearchConditionTargetQualifierData
    {
        ICoreObjectWrapperCollection<ITablePropertyValueData> TablePropertyValue
        {
            get;
        }
        ITablePropertyValueColumnData EnsureRoleTablePropertyValue(ITablePropertyValueData obj);
        ITablePropertyValueColumnData GetRoleTablePropertyValue(ITablePropertyValueData obj);
        bool RemoveRoleTablePropertyValue(ITablePropertyValueData obj);
        ICoreObjectWrapperCollection<ITablePropertyValueColumnData> TablePropertyValueColumnData
        {
            get;
        }
    }
}
