/*
 * An abstract typed wrapper over a CoreObject. Each static Attribute or Role accessor looks up the
 * runtime class registered for GroupPropertyOwnerData and picks one member by its fixed position
 * in AllMembers. Each instance property passes that member to GetMemberValue or SetMemberValue and
 * casts the result. Several association roles also get Ensure, Get and Remove methods. These
 * create, find or delete the link object that joins this owner to a given partner, and the link
 * object's type matches a sibling collection property. The RealizedContract role also has methods
 * to mute, unmute and reset its change notifications.
 */
using System;

using System.Runtime.CompilerServices;

using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// Being abstract, it is created only through a subclass, which supplies the runtime class and
	/// identifier passed on to CoreObject.
	/// </summary>
	public abstract class GroupPropertyOwnerData : CoreObject, IGroupPropertyOwnerData
	{
		/// <summary>
		/// Every argument goes straight to CoreObject; unless the caller says otherwise, the object
		/// is persistent and starts in the New state.
		/// </summary>
		protected GroupPropertyOwnerData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}

		/// <summary>
		/// Public entry to the base PrivateDelete, so callers outside the hierarchy can delete the
		/// whole owner object.
		/// </summary>
		public void Delete()
		{
			base.PrivateDelete();
		}

		/// <summary>
		/// The classifier is fetched again on every call and nothing is cached, so each Attribute
		/// or Role accessor below does a fresh lookup.
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(GroupPropertyOwnerData));
		}

		public static IRunTimeAttribute AttributeId
		{
			get
			{
				// Members are found by position, so indices 0 to 22 must follow the runtime
				// class's member order. A reordered model makes the explicit cast throw
				// InvalidCastException or silently return the wrong member of the same kind.
				return (IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
		}

		public static IRunTimeAttribute AttributeDescription
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[1];
			}
		}

		public static IRunTimeAttribute AttributeName
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[2];
			}
		}

		/// <summary>
		/// Attributes and roles interleave in AllMembers: roles start at 3, yet index 5 is the Hash
		/// attribute. The order cannot be assumed to be grouped by kind.
		/// </summary>
		public static IRunTimeRole RolePropDef
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[3];
			}
		}

		public static IRunTimeRole RoleDirectPropValueData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[4];
			}
		}

		public static IRunTimeAttribute AttributeHash
		{
			get
			{
				// Hash sits between RoleDirectPropValueData at 4 and RoleRealizedContract at 6, so
				// inserting a member anywhere shifts every later index.
				return (IRunTimeAttribute)RunTimeClass().AllMembers[5];
			}
		}

		public static IRunTimeRole RoleRealizedContract
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[6];
			}
		}

		public static IRunTimeRole RoleContractRealizationData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[7];
			}
		}

		public static IRunTimeRole RoleCompatibilityConditions
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[8];
			}
		}

		public static IRunTimeRole RoleContractPropertySource
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[9];
			}
		}

		public static IRunTimeRole RoleContractPropValueData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[10];
			}
		}

		public static IRunTimeRole RolePropertyQualifier
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[11];
			}
		}

		public static IRunTimeRole RolePropertyImplementationData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[12];
			}
		}

		public static IRunTimeRole RoleDirectFormulaSource
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[13];
			}
		}

		public static IRunTimeRole RoleOwnerFormulaData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[14];
			}
		}

		public static IRunTimeRole RoleFavoritesStructureItem
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[15];
			}
		}

		public static IRunTimeRole RoleFavoritesStructureItemFavorite
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[16];
			}
		}

		public static IRunTimeRole RoleTicketsLog
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[17];
			}
		}

		public static IRunTimeRole RoleMultiCatalogNode
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[18];
			}
		}

		public static IRunTimeRole RoleMultiCatalogedItemData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[19];
			}
		}

		public static IRunTimeRole RoleOwnerNode
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[20];
			}
		}

		public static IRunTimeRole RoleRestrictedLists
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[21];
			}
		}

		public static IRunTimeRole RoleRestrictedListGroupPropertyOwnerData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[22];
			}
		}

		public string Description
		{
			get
			{
				// A reference cast from object, so a missing description comes back as null rather
				// than throwing.
				return (string)GetMemberValue(AttributeDescription);
			}
			set
			{
				SetMemberValue(AttributeDescription, value);
			}
		}

		public string Name
		{
			get
			{
				return (string)GetMemberValue(AttributeName);
			}
			set
			{
				SetMemberValue(AttributeName, value);
			}
		}

		public Guid Id
		{
			get
			{
				// Unboxing to Guid: if GetMemberValue returns null here, the cast throws
				// NullReferenceException instead of yielding Guid.Empty.
				return (Guid)GetMemberValue(AttributeId);
			}
			set
			{
				SetMemberValue(AttributeId, value);
			}
		}

		public int Hash
		{
			get
			{
				// Same unboxing rule as Id: a null stored value throws, and a boxed value of
				// another numeric type throws InvalidCastException.
				return (int)GetMemberValue(AttributeHash);
			}
			set
			{
				SetMemberValue(AttributeHash, value);
			}
		}

		public ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData> CompatibilityConditions
		{
			get
			{
				// A read-only collection view with no Ensure, Get or Remove helpers in this class,
				// as with ContractRealizationData and PropertyImplementationData.
				return (ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData>)GetMemberValue(RoleCompatibilityConditions);
			}
		}

		public ICoreObjectWrapperCollection<IContractPropertySourceData> ContractPropertySource
		{
			get
			{
				return (ICoreObjectWrapperCollection<IContractPropertySourceData>)GetMemberValue(RoleContractPropertySource);
			}
		}

		public IContractPropValueData EnsureRoleContractPropertySource(IContractPropertySourceData obj)
		{
			// EnsureByRole yields the link object joining this owner to obj, typed as
			// IContractPropValueData. That is the element type of the ContractPropValueData
			// collection at index 10, which pairs with this role at index 9.
			return (IContractPropValueData)EnsureByRole(RoleContractPropertySource, obj);
		}

		public IContractPropValueData GetRoleContractPropertySource(IContractPropertySourceData obj)
		{
			// Same lookup as the Ensure call but without creating anything; the cast lets a null
			// result pass through.
			return (IContractPropValueData)GetByRole(RoleContractPropertySource, obj);
		}

		public bool RemoveRoleContractPropertySource(IContractPropertySourceData obj)
		{
			// The variable holds one link object, not a collection. The method returns false when
			// no link to obj exists, and otherwise deletes that link and returns true. Only the
			// link goes to PrivateDelete, never obj itself.
			var items = (IContractPropValueData)GetByRole(RoleContractPropertySource, obj);
			if (items == null)
				return false;
			items.PrivateDelete();
			return true;
		}

		public ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValueData
		{
			get
			{
				return (ICoreObjectWrapperCollection<IContractPropValueData>)GetMemberValue(RoleContractPropValueData);
			}
		}

		public ICoreObjectWrapperCollection<IContractRealizationData> ContractRealizationData
		{
			get
			{
				return (ICoreObjectWrapperCollection<IContractRealizationData>)GetMemberValue(RoleContractRealizationData);
			}
		}

		public ICoreObjectWrapperCollection<IContractPropertySourceData> DirectFormulaSource
		{
			get
			{
				return (ICoreObjectWrapperCollection<IContractPropertySourceData>)GetMemberValue(RoleDirectFormulaSource);
			}
		}

		public IOwnerFormulaData EnsureRoleDirectFormulaSource(IContractPropertySourceData obj)
		{
			// Pairs the DirectFormulaSource role at 13 with the OwnerFormulaData collection at 14,
			// so the result is the owner-side formula link for obj.
			return (IOwnerFormulaData)EnsureByRole(RoleDirectFormulaSource, obj);
		}

		public IOwnerFormulaData GetRoleDirectFormulaSource(IContractPropertySourceData obj)
		{
			return (IOwnerFormulaData)GetByRole(RoleDirectFormulaSource, obj);
		}

		public bool RemoveRoleDirectFormulaSource(IContractPropertySourceData obj)
		{
			// Same remove pattern as RemoveRoleContractPropertySource: false for no link,
			// otherwise the link object alone is deleted.
			var items = (IOwnerFormulaData)GetByRole(RoleDirectFormulaSource, obj);
			if (items == null)
				return false;
			items.PrivateDelete();
			return true;
		}

		public ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValueData
		{
			get
			{
				return (ICoreObjectWrapperCollection<IDirectPropValueData>)GetMemberValue(RoleDirectPropValueData);
			}
		}

		public ICoreObjectWrapperCollection<IFavoritesStructureItemData> FavoritesStructureItem
		{
			get
			{
				return (ICoreObjectWrapperCollection<IFavoritesStructureItemData>)GetMemberValue(RoleFavoritesStructureItem);
			}
		}

		public IFavoritesStructureItemFavorite EnsureRoleFavoritesStructureItem(IFavoritesStructureItemData obj)
		{
			// The FavoritesStructureItem role at 15 pairs with FavoritesStructureItemFavorite at
			// 16, which is why an IFavoritesStructureItemData partner yields an
			// IFavoritesStructureItemFavorite.
			return (IFavoritesStructureItemFavorite)EnsureByRole(RoleFavoritesStructureItem, obj);
		}

		public IFavoritesStructureItemFavorite GetRoleFavoritesStructureItem(IFavoritesStructureItemData obj)
		{
			return (IFavoritesStructureItemFavorite)GetByRole(RoleFavoritesStructureItem, obj);
		}

		public bool RemoveRoleFavoritesStructureItem(IFavoritesStructureItemData obj)
		{
			var items = (IFavoritesStructureItemFavorite)GetByRole(RoleFavoritesStructureItem, obj);
			if (items == null)
				return false;
			items.PrivateDelete();
			return true;
		}

		public ICoreObjectWrapperCollection<IFavoritesStructureItemFavorite> FavoritesStructureItemFavorite
		{
			get
			{
				return (ICoreObjectWrapperCollection<IFavoritesStructureItemFavorite>)GetMemberValue(RoleFavoritesStructureItemFavorite);
			}
		}

		public ICoreObjectWrapperCollection<IMultiCatalogedItemData> MultiCatalogedItemData
		{
			get
			{
				return (ICoreObjectWrapperCollection<IMultiCatalogedItemData>)GetMemberValue(RoleMultiCatalogedItemData);
			}
		}

		public ICoreObjectWrapperCollection<IMultiGroupData> MultiCatalogNode
		{
			get
			{
				return (ICoreObjectWrapperCollection<IMultiGroupData>)GetMemberValue(RoleMultiCatalogNode);
			}
		}

		/// <summary>
		/// The MultiCatalogNode role at 18 pairs with MultiCatalogedItemData at 19, so linking to a
		/// group returns the cataloged-item record joining them.
		/// </summary>
		public IMultiCatalogedItemData EnsureRoleMultiCatalogNode(IMultiGroupData obj)
		{
			return (IMultiCatalogedItemData)EnsureByRole(RoleMultiCatalogNode, obj);
		}

		public IMultiCatalogedItemData GetRoleMultiCatalogNode(IMultiGroupData obj)
		{
			return (IMultiCatalogedItemData)GetByRole(RoleMultiCatalogNode, obj);
		}

		public bool RemoveRoleMultiCatalogNode(IMultiGroupData obj)
		{
			var items = (IMultiCatalogedItemData)GetByRole(RoleMultiCatalogNode, obj);
			if (items == null)
				return false;
			items.PrivateDelete();
			return true;
		}

		public ICoreObjectWrapperCollection<IOwnerFormulaData> OwnerFormulaData
		{
			get
			{
				return (ICoreObjectWrapperCollection<IOwnerFormulaData>)GetMemberValue(RoleOwnerFormulaData);
			}
		}

		/// <summary>
		/// The only role here with a setter: OwnerNode holds a single IMultiGroupData reference
		/// rather than a collection, and assigning replaces it through SetMemberValue.
		/// </summary>
		public IMultiGroupData OwnerNode
		{
			get
			{
				return (IMultiGroupData)GetMemberValue(RoleOwnerNode);
			}
			set
			{
				SetMemberValue(RoleOwnerNode, value);
			}
		}

		public ICoreObjectWrapperCollection<IPropertyDefinitionData> PropDef
		{
			get
			{
				return (ICoreObjectWrapperCollection<IPropertyDefinitionData>)GetMemberValue(RolePropDef);
			}
		}

		/// <summary>
		/// The PropDef role at 3 pairs with DirectPropValueData at 4; the returned link is where
		/// this owner's direct value for the given property definition lives.
		/// </summary>
		public IDirectPropValueData EnsureRolePropDef(IPropertyDefinitionData obj)
		{
			return (IDirectPropValueData)EnsureByRole(RolePropDef, obj);
		}

		public IDirectPropValueData GetRolePropDef(IPropertyDefinitionData obj)
		{
			return (IDirectPropValueData)GetByRole(RolePropDef, obj);
		}

		public bool RemoveRolePropDef(IPropertyDefinitionData obj)
		{
			var items = (IDirectPropValueData)GetByRole(RolePropDef, obj);
			if (items == null)
				return false;
			items.PrivateDelete();
			return true;
		}

		public ICoreObjectWrapperCollection<IPropertyImplementationData> PropertyImplementationData
		{
			get
			{
				return (ICoreObjectWrapperCollection<IPropertyImplementationData>)GetMemberValue(RolePropertyImplementationData);
			}
		}

		public ICoreObjectWrapperCollection<IPropertyQualifierData> PropertyQualifier
		{
			get
			{
				return (ICoreObjectWrapperCollection<IPropertyQualifierData>)GetMemberValue(RolePropertyQualifier);
			}
		}

		/// <summary>
		/// The PropertyQualifier role at 11 pairs with PropertyImplementationData at 12, so each
		/// qualifier maps to one implementation link.
		/// </summary>
		public IPropertyImplementationData EnsureRolePropertyQualifier(IPropertyQualifierData obj)
		{
			return (IPropertyImplementationData)EnsureByRole(RolePropertyQualifier, obj);
		}

		public IPropertyImplementationData GetRolePropertyQualifier(IPropertyQualifierData obj)
		{
			return (IPropertyImplementationData)GetByRole(RolePropertyQualifier, obj);
		}

		public bool RemoveRolePropertyQualifier(IPropertyQualifierData obj)
		{
			var items = (IPropertyImplementationData)GetByRole(RolePropertyQualifier, obj);
			if (items == null)
				return false;
			items.PrivateDelete();
			return true;
		}

		public ICoreObjectWrapperCollection<IContractData> RealizedContract
		{
			get
			{
				return (ICoreObjectWrapperCollection<IContractData>)GetMemberValue(RoleRealizedContract);
			}
		}

		/// <summary>
		/// The RealizedContract role at 6 pairs with ContractRealizationData at 7, returning the
		/// realization link for the given contract.
		/// </summary>
		public IContractRealizationData EnsureRoleRealizedContract(IContractData obj)
		{
			return (IContractRealizationData)EnsureByRole(RoleRealizedContract, obj);
		}

		public IContractRealizationData GetRoleRealizedContract(IContractData obj)
		{
			return (IContractRealizationData)GetByRole(RoleRealizedContract, obj);
		}

		public bool RemoveRoleRealizedContract(IContractData obj)
		{
			var items = (IContractRealizationData)GetByRole(RoleRealizedContract, obj);
			if (items == null)
				return false;
			items.PrivateDelete();
			return true;
		}

		public ICoreObjectWrapperCollection<IRestrictedListGroupPropertyOwnerData> RestrictedListGroupPropertyOwnerData
		{
			get
			{
				// Read-only view of the link objects created by EnsureRoleRestrictedLists below;
				// the pairing is RestrictedLists at 21 with this role at 22.
				return (ICoreObjectWrapperCollection<IRestrictedListGroupPropertyOwnerData>)GetMemberValue(RoleRestrictedListGroupPropertyOwnerData);
			}
		}

		public ICoreObjectWrapperCollection<IRestrictedListData> RestrictedLists
		{
			get
			{
				return (ICoreObjectWrapperCollection<IRestrictedListData>)GetMemberValue(RoleRestrictedLists);
			}
		}

		/// <summary>
		/// Returns the IRestrictedListGroupPropertyOwnerData link for obj, the same type held by
		/// RestrictedListGroupPropertyOwnerData.
		/// </summary>
		public IRestrictedListGroupPropertyOwnerData EnsureRoleRestrictedLists(IRestrictedListData obj)
		{
			return (IRestrictedListGroupPropertyOwnerData)EnsureByRole(RoleRestrictedLists, obj);
		}

		public IRestrictedListGroupPropertyOwnerData GetRoleRestrictedLists(IRestrictedListData obj)
		{
			return (IRestrictedListGroupPropertyOwnerData)GetByRole(RoleRestrictedLists, obj);
		}

		public bool RemoveRoleRestrictedLists(IRestrictedListData obj)
		{
			var items = (IRestrictedListGroupPropertyOwnerData)GetByRole(RoleRestrictedLists, obj);
			if (items == null)
				return false;
			items.PrivateDelete();
			return true;
		}

		public void DisableNotificationsRealizedContract()
		{
			// Passing true to CancelMemberNotifications mutes change events for RealizedContract
			// only; other members keep notifying.
			CancelMemberNotifications(RoleRealizedContract, true);
		}

		public void EnableNotificationsRealizedContract()
		{
			// The same call with false lifts the mute set by DisableNotificationsRealizedContract,
			// so the two are meant to be called as a pair.
			CancelMemberNotifications(RoleRealizedContract, false);
		}

		public void EmitEventRealizedContractReset()
		{
			// A Reset event carries no item list, so subscribers must re-read RealizedContract as
			// a whole. It can follow a run of edits made between
			// DisableNotificationsRealizedContract and EnableNotificationsRealizedContract.
			EmitMemberEvent(RoleRealizedContract, new MemberChangedEvent(RoleRealizedContract, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset)));
		}
	}
}
