/*
 * Wraps one model object as a typed class with no fields of its own. Each member descriptor is
 * fetched by a fixed position in the runtime class's AllMembers list. Typed properties read and
 * write values through the inherited GetMemberValue and SetMemberValue. Relations come in pairs: a
 * collection of target objects under one role, and link objects that join this object to each
 * target under another role. For each pair, Ensure, Get and Remove methods find, return or delete
 * the link object for a given target. A few methods let callers mute, restore and reset change
 * notifications for the contract realization collection.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Security;
using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Welletec.Polynom.Wrapper.Properties
{
    public class ViewpointData: CoreObject, IViewpointData
    {
        // Model member names, for rules set by member name.
        public const string ContractRealizationDataRTEName = "ContractRealizationData";
        public const string ElementsRTEName = "Elements";
        public const string HashRTEName = "Hash";
        public const string SerialNumbersRTEName = "SerialNumbers";

		/// <summary>
		/// Passes true to CancelMemberNotifications for the contract realization role.
		/// EnableNotificationsContractRealization passes false to the same call, so the two methods
		/// switch notifications off and on for that one role only.
		/// </summary>
		public void DisableNotificationsContractRealization()
		{
			CancelMemberNotifications(RoleContractRealizationData, true);
		}

		public void EnableNotificationsContractRealization()
		{
			CancelMemberNotifications(RoleContractRealizationData, false);
		}

		/// <summary>
		/// Sends a collection Reset event for the contract realization role. A Reset event carries
		/// no added or removed items, so listeners have to re-read the whole collection. That makes
		/// it a fit signal after changes made while notifications for this role were off.
		/// </summary>
		public void EmitEventContractRealizationReset()
        {
			EmitMemberEvent(RoleContractRealizationData, new MemberChangedEvent(RoleContractRealizationData, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)));
		}

		/// <summary>
		/// Protected, so only this class or a subclass can call it directly. All arguments pass
		/// unchanged to CoreObject: storageType falls back to the default value of its type and
		/// state to Active.
		/// </summary>
		protected ViewpointData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = default, ObjectState state = ObjectState.Active)
            : base(objectManager, cls, identifier, storageType, state)
        {

        }

        /// <summary>
        /// Makes the inherited PrivateDelete callable from outside, with nothing added before or
        /// after it.
        /// </summary>
        public void Delete()
        {
            PrivateDelete();
        }

        /// <summary>
        /// Looks up the runtime class for this C# type on every call, since nothing here caches it.
        /// Each static descriptor property below calls it again on each access.
        /// </summary>
        public static IRunTimeClass RunTimeClass()
        {
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ViewpointData));
        }

        /// <summary>
        /// Each descriptor is taken by a fixed index into AllMembers and cast to a role or an
        /// attribute. The indices must match the model's member order: index 0 is the PropDef role,
        /// 1 DirectPropValueData, and so on up to 24 for ViewpointItemData. If the order shifts, a
        /// cast can throw InvalidCastException, or quietly return a different member of the same
        /// kind.
        /// </summary>
        public static IRunTimeRole RolePropDef => (IRunTimeRole)RunTimeClass().AllMembers[0];

        public static IRunTimeRole RoleDirectPropValueData => (IRunTimeRole)RunTimeClass().AllMembers[1];

        public static IRunTimeAttribute AttributeId => (IRunTimeAttribute)RunTimeClass().AllMembers[2];

        public static IRunTimeAttribute AttributeHash => (IRunTimeAttribute)RunTimeClass().AllMembers[3];

        public static IRunTimeRole RoleRealizedContract => (IRunTimeRole)RunTimeClass().AllMembers[4];

        /// <summary>
        /// Index 5 is the role that the notification and Reset methods above act on.
        /// </summary>
        public static IRunTimeRole RoleContractRealizationData => (IRunTimeRole)RunTimeClass().AllMembers[5];

        public static IRunTimeRole RoleCompatibilityConditions => (IRunTimeRole)RunTimeClass().AllMembers[6];

        public static IRunTimeRole RoleContractPropertySource => (IRunTimeRole)RunTimeClass().AllMembers[7];

        public static IRunTimeRole RoleContractPropValueData => (IRunTimeRole)RunTimeClass().AllMembers[8];

        public static IRunTimeRole RolePropertyQualifier => (IRunTimeRole)RunTimeClass().AllMembers[9];

        public static IRunTimeRole RolePropertyImplementationData => (IRunTimeRole)RunTimeClass().AllMembers[10];

        public static IRunTimeRole RoleDirectFormulaSource => (IRunTimeRole)RunTimeClass().AllMembers[11];

        public static IRunTimeRole RoleOwnerFormulaData => (IRunTimeRole)RunTimeClass().AllMembers[12];

        public static IRunTimeRole RoleSerialNumbers => (IRunTimeRole)RunTimeClass().AllMembers[13];

        public static IRunTimeAttribute AttributeUniqueId => (IRunTimeAttribute)RunTimeClass().AllMembers[14];

        public static IRunTimeAttribute AttributeDescription => (IRunTimeAttribute)RunTimeClass().AllMembers[15];

        public static IRunTimeAttribute AttributeName => (IRunTimeAttribute)RunTimeClass().AllMembers[16];

        public static IRunTimeRole RoleUserOptions => (IRunTimeRole)RunTimeClass().AllMembers[17];

        public static IRunTimeRole RoleUserRecent => (IRunTimeRole)RunTimeClass().AllMembers[18];

        public static IRunTimeRole RoleFavoritesStructureItem => (IRunTimeRole)RunTimeClass().AllMembers[19];

        public static IRunTimeRole RoleFavoritesStructureItemFavorite => (IRunTimeRole)RunTimeClass().AllMembers[20];

        public static IRunTimeRole RoleTicketsLog => (IRunTimeRole)RunTimeClass().AllMembers[21];

        public static IRunTimeRole RoleOwnerNode => (IRunTimeRole)RunTimeClass().AllMembers[22];

        public static IRunTimeRole RoleElements => (IRunTimeRole)RunTimeClass().AllMembers[23];

        public static IRunTimeRole RoleViewpointItemData => (IRunTimeRole)RunTimeClass().AllMembers[24];

        /// <summary>
        /// The cast unboxes the stored object. It throws if that object is null or is not a boxed
        /// Int32, so the member must hold an Int32 before it is read.
        /// </summary>
        public Int32 Hash
        {
            get { return (Int32)GetMemberValue(AttributeHash); }
            set { SetMemberValue(AttributeHash, value); }
        }

        public String UniqueId
        {
            get { return (String)GetMemberValue(AttributeUniqueId); }
            set { SetMemberValue(AttributeUniqueId, value); }
        }

        public String Description
        {
            get { return (String)GetMemberValue(AttributeDescription); }
            set { SetMemberValue(AttributeDescription, value); }
        }

        public String Name
        {
            get { return (String)GetMemberValue(AttributeName); }
            set { SetMemberValue(AttributeName, value); }
        }

        /// <summary>
        /// Same unboxing rule as Hash: a null or non-Guid stored value makes the getter throw.
        /// </summary>
        public Guid Id
        {
            get { return (Guid)GetMemberValue(AttributeId); }
            set { SetMemberValue(AttributeId, value); }
        }

        /// <summary>
        /// Collection members have no setter. The collection object comes from the base object, and
        /// its content changes through that object or through the Ensure and Remove methods of the
        /// matching role.
        /// </summary>
        public ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData> CompatibilityConditions => (ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData>)GetMemberValue(RoleCompatibilityConditions);

        public ICoreObjectWrapperCollection<IContractPropertySourceData> ContractPropertySource => (ICoreObjectWrapperCollection<IContractPropertySourceData>)GetMemberValue(RoleContractPropertySource);

        /// <summary>
        /// Ensure casts its result to a non-nullable link type. Get is declared nullable because no
        /// link may exist for obj, and casting a null result to an interface yields null rather
        /// than throwing.
        /// </summary>
        public IContractPropValueData EnsureRoleContractPropertySource(IContractPropertySourceData obj) => (IContractPropValueData)EnsureByRole(RoleContractPropertySource, obj);

        public IContractPropValueData? GetRoleContractPropertySource(IContractPropertySourceData obj) => (IContractPropValueData)GetByRole(RoleContractPropertySource, obj);

        /// <summary>
        /// Looks up the link object for obj and deletes that link object, not obj itself. Returns
        /// false and deletes nothing when no link is found, and true after a deletion.
        /// </summary>
        public Boolean RemoveRoleContractPropertySource(IContractPropertySourceData obj) 
		{ 
			var inst = (IContractPropValueData?)GetByRole(RoleContractPropertySource, obj);
            if (inst is null) 
			{ 
				return false; 
			} 
			else 
			{ 
				inst.PrivateDelete(); 
				return true; 
			} 
		}

        public ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValueData => (ICoreObjectWrapperCollection<IContractPropValueData>)GetMemberValue(RoleContractPropValueData);

        public ICoreObjectWrapperCollection<IContractRealizationData> ContractRealizationData => (ICoreObjectWrapperCollection<IContractRealizationData>)GetMemberValue(RoleContractRealizationData);

        /// <summary>
        /// DirectFormulaSource holds the same target type as ContractPropertySource, but under a
        /// different role, and its link objects are IOwnerFormulaData.
        /// </summary>
        public ICoreObjectWrapperCollection<IContractPropertySourceData> DirectFormulaSource => (ICoreObjectWrapperCollection<IContractPropertySourceData>)GetMemberValue(RoleDirectFormulaSource);

        public IOwnerFormulaData EnsureRoleDirectFormulaSource(IContractPropertySourceData obj) => (IOwnerFormulaData)EnsureByRole(RoleDirectFormulaSource, obj);

        public IOwnerFormulaData? GetRoleDirectFormulaSource(IContractPropertySourceData obj) => (IOwnerFormulaData)GetByRole(RoleDirectFormulaSource, obj);

        /// <summary>
        /// Same shape as RemoveRoleContractPropertySource, but on the direct formula role. The
        /// object deleted is the IOwnerFormulaData link.
        /// </summary>
        public Boolean RemoveRoleDirectFormulaSource(IContractPropertySourceData obj) 
		{ 
			var inst = (IOwnerFormulaData?)GetByRole(RoleDirectFormulaSource, obj);
            if (inst is null) 
			{ 
				return false; 
			} 
			else 
			{ 
				inst.PrivateDelete(); 
				return true; 
			} 
		}

        public ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValueData => (ICoreObjectWrapperCollection<IDirectPropValueData>)GetMemberValue(RoleDirectPropValueData);

        public ICoreObjectWrapperCollection<IElementData> Elements => (ICoreObjectWrapperCollection<IElementData>)GetMemberValue(RoleElements);

        /// <summary>
        /// Link objects for Elements are IViewpointItemData, the type that the ViewpointItemData
        /// collection at index 24 holds.
        /// </summary>
        public IViewpointItemData EnsureRoleElements(IElementData obj) => (IViewpointItemData)EnsureByRole(RoleElements, obj);

        public IViewpointItemData? GetRoleElements(IElementData obj) => (IViewpointItemData)GetByRole(RoleElements, obj);

        /// <summary>
        /// Deletes the IViewpointItemData link found for obj, leaving the element itself in place.
        /// Returns false when no link exists.
        /// </summary>
        public Boolean RemoveRoleElements(IElementData obj) 
		{ 
			var inst = (IViewpointItemData?)GetByRole(RoleElements, obj);
            if (inst is null) 
			{ 
				return false; 
			} 
			else 
			{ 
				inst.PrivateDelete(); 
				return true; 
			} 
		}

        public ICoreObjectWrapperCollection<IFavoritesStructureItemData> FavoritesStructureItem => (ICoreObjectWrapperCollection<IFavoritesStructureItemData>)GetMemberValue(RoleFavoritesStructureItem);

        /// <summary>
        /// Link objects for this role have the type that the FavoritesStructureItemFavorite
        /// collection at index 20 holds.
        /// </summary>
        public IFavoritesStructureItemFavorite EnsureRoleFavoritesStructureItem(IFavoritesStructureItemData obj) => (IFavoritesStructureItemFavorite)EnsureByRole(RoleFavoritesStructureItem, obj);

        public IFavoritesStructureItemFavorite? GetRoleFavoritesStructureItem(IFavoritesStructureItemData obj) => (IFavoritesStructureItemFavorite)GetByRole(RoleFavoritesStructureItem, obj);

        public Boolean RemoveRoleFavoritesStructureItem(IFavoritesStructureItemData obj) 
		{ 
			var inst = (IFavoritesStructureItemFavorite?)GetByRole(RoleFavoritesStructureItem, obj);
            if (inst is null) 
			{ 
				return false; 
			} 
			else 
			{ 
				inst.PrivateDelete(); 
				return true; 
			} 
		}

        public ICoreObjectWrapperCollection<IFavoritesStructureItemFavorite> FavoritesStructureItemFavorite => (ICoreObjectWrapperCollection<IFavoritesStructureItemFavorite>)GetMemberValue(RoleFavoritesStructureItemFavorite);

        public ICoreObjectWrapperCollection<IOwnerFormulaData> OwnerFormulaData => (ICoreObjectWrapperCollection<IOwnerFormulaData>)GetMemberValue(RoleOwnerFormulaData);

        /// <summary>
        /// The getter and setter go through the single-valued owner role at index 22. The getter
        /// casts with no null check, so it returns null whenever the stored value is null, despite
        /// the non-nullable type.
        /// </summary>
        public IViewpointGroupData OwnerNode
        {
            get { return (IViewpointGroupData)GetMemberValue(RoleOwnerNode); }
            set { SetMemberValue(RoleOwnerNode, value); }
        }

        /// <summary>
        /// PropDef targets pair with IDirectPropValueData links, the type that the
        /// DirectPropValueData collection at index 1 holds.
        /// </summary>
        public ICoreObjectWrapperCollection<IPropertyDefinitionData> PropDef => (ICoreObjectWrapperCollection<IPropertyDefinitionData>)GetMemberValue(RolePropDef);

        public IDirectPropValueData EnsureRolePropDef(IPropertyDefinitionData obj) => (IDirectPropValueData)EnsureByRole(RolePropDef, obj);

        public IDirectPropValueData? GetRolePropDef(IPropertyDefinitionData obj) => (IDirectPropValueData)GetByRole(RolePropDef, obj);

        public Boolean RemoveRolePropDef(IPropertyDefinitionData obj) 
		{ 
			var inst = (IDirectPropValueData?)GetByRole(RolePropDef, obj);
            if (inst is null) 
			{ 
				return false; 
			} 
			else 
			{ 
				inst.PrivateDelete(); 
				return true; 
			} 
		}

        public ICoreObjectWrapperCollection<IPropertyImplementationData> PropertyImplementationData => (ICoreObjectWrapperCollection<IPropertyImplementationData>)GetMemberValue(RolePropertyImplementationData);

        public ICoreObjectWrapperCollection<IPropertyQualifierData> PropertyQualifier => (ICoreObjectWrapperCollection<IPropertyQualifierData>)GetMemberValue(RolePropertyQualifier);

        /// <summary>
        /// Qualifier targets pair with IPropertyImplementationData links, the type that the
        /// PropertyImplementationData collection at index 10 holds.
        /// </summary>
        public IPropertyImplementationData EnsureRolePropertyQualifier(IPropertyQualifierData obj) => (IPropertyImplementationData)EnsureByRole(RolePropertyQualifier, obj);

        public IPropertyImplementationData? GetRolePropertyQualifier(IPropertyQualifierData obj) => (IPropertyImplementationData)GetByRole(RolePropertyQualifier, obj);

        public Boolean RemoveRolePropertyQualifier(IPropertyQualifierData obj) 
		{ 
			var inst = (IPropertyImplementationData?)GetByRole(RolePropertyQualifier, obj);
            if (inst is null) 
			{ 
				return false; 
			} 
			else 
			{ 
				inst.PrivateDelete(); 
				return true; 
			} 
		}

        public ICoreObjectWrapperCollection<IContractData> RealizedContract => (ICoreObjectWrapperCollection<IContractData>)GetMemberValue(RoleRealizedContract);

        /// <summary>
        /// Contract targets pair with IContractRealizationData links, the collection whose
        /// notifications the methods near the top control.
        /// </summary>
        public IContractRealizationData EnsureRoleRealizedContract(IContractData obj) => (IContractRealizationData)EnsureByRole(RoleRealizedContract, obj);

        public IContractRealizationData? GetRoleRealizedContract(IContractData obj) => (IContractRealizationData)GetByRole(RoleRealizedContract, obj);

        public Boolean RemoveRoleRealizedContract(IContractData obj) 
		{ 
			var inst = (IContractRealizationData?)GetByRole(RoleRealizedContract, obj);
            if (inst is null) 
			{ 
				return false; 
			} 
			else 
			{ 
				inst.PrivateDelete(); 
				return true; 
			} 
		}

        /// <summary>
        /// Single-valued role at index 13, declared nullable, so assigning null here is an expected
        /// value rather than a misuse.
        /// </summary>
        public ISerialNumbersData? SerialNumbers
        {
            get { return (ISerialNumbersData)GetMemberValue(RoleSerialNumbers); }
            set { SetMemberValue(RoleSerialNumbers, value); }
        }

        public ICoreObjectWrapperCollection<IUserOptionsData> UserOptions => (ICoreObjectWrapperCollection<IUserOptionsData>)GetMemberValue(RoleUserOptions);

        /// <summary>
        /// UserOptions targets pair with IUserRecent links, the type that the UserRecent collection
        /// at index 18 holds.
        /// </summary>
        public IUserRecent EnsureRoleUserOptions(IUserOptionsData obj) => (IUserRecent)EnsureByRole(RoleUserOptions, obj);

        public IUserRecent? GetRoleUserOptions(IUserOptionsData obj) => (IUserRecent)GetByRole(RoleUserOptions, obj);

        /// <summary>
        /// Deletes the IUserRecent link found for obj and returns true, or returns false when obj
        /// has no link under this role.
        /// </summary>
        public Boolean RemoveRoleUserOptions(IUserOptionsData obj) 
		{ 
			var inst = (IUserRecent?)GetByRole(RoleUserOptions, obj);
            if (inst is null) 
			{ 
				return false; 
			} 
			else 
			{ 
				inst.PrivateDelete(); 
				return true; 
			} 
		}

        public ICoreObjectWrapperCollection<IUserRecent> UserRecent => (ICoreObjectWrapperCollection<IUserRecent>)GetMemberValue(RoleUserRecent);

        /// <summary>
        /// Holds the link objects for Elements, so its content shrinks when RemoveRoleElements
        /// deletes a link.
        /// </summary>
        public ICoreObjectWrapperCollection<IViewpointItemData> ViewpointItemData => (ICoreObjectWrapperCollection<IViewpointItemData>)GetMemberValue(RoleViewpointItemData);

    }
}
