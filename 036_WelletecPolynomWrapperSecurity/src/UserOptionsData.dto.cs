/*
 * Holds one user's option settings as a persistent core object and exposes each setting as a typed
 * property over the generic member store of its base class. Static accessors look up the runtime
 * classifier for this CLR type and pick attribute and role descriptors by fixed position in its
 * AllMembers list. Property getters and setters pass those descriptors to GetMemberValue and
 * SetMemberValue, converting enum settings to and from int on each access. Role members expose the
 * linked user, a favorites catalog and several collections. The recent-item helpers create, find
 * or delete link objects through the same recent role descriptor.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Wrapper.Notifications;

namespace Welletec.Polynom.Wrapper.Security
{
    /// <summary>
    /// Every typed property below depends on the member order of the runtime class resolved for
    /// this type, not on any field of its own.
    /// </summary>
    public class UserOptionsData : CoreObject, IUserOptionsData
	{
		/// <summary>
		/// Forwards every argument unchanged to CoreObject; by default a new instance is persistent
		/// and in the New state unless the caller passes other values.
		/// </summary>
		protected UserOptionsData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New)
            : base(objectManager, cls, identifier, storageType, state)
		{
		}

		/// <summary>
		/// Makes the inherited PrivateDelete callable from outside without adding any checks or
		/// steps of its own.
		/// </summary>
		public void Delete()
		{
			PrivateDelete();
		}

		/// <summary>
		/// Resolves the classifier for this CLR type on every call and caches nothing here, so each
		/// descriptor accessor below repeats this lookup each time it is read.
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(UserOptionsData));
		}
		/// <summary>
		/// Each descriptor is picked by a fixed index into AllMembers, so the classifier's member
		/// order must match these indexes exactly. Positions 0 through 25 must be attributes and 26
		/// through 31 roles, or the casts throw InvalidCastException. Inserting or reordering a
		/// member in the model shifts every later index and silently binds properties to the wrong
		/// setting.
		/// </summary>
		public static IRunTimeAttribute AttributeViewApplicableOnly => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
		public static IRunTimeAttribute AttributeObjectsAutoSave => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
		public static IRunTimeAttribute AttributeFastSearchStartSymbolsCount => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];
		public static IRunTimeAttribute AttributeOpenAllPartSizes => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];
		public static IRunTimeAttribute AttributeClientColorTheme => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];
		public static IRunTimeAttribute AttributeClientColorHighlight => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[5];
		public static IRunTimeAttribute AttributeDefaultGroupDisplayMode => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[6];
		public static IRunTimeAttribute AttributeIspAutoConjuration => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[7];
		public static IRunTimeAttribute AttributeIspAutoDimensionByGeometry => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[8];
		public static IRunTimeAttribute AttributeIspChangeMaterialMsg => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[9];
		public static IRunTimeAttribute AttributeIspRestoreSelect => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[10];
		public static IRunTimeAttribute AttributeIspPosLeader3D => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[11];
		public static IRunTimeAttribute AttributeIspCreateSpcObject => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[12];
		public static IRunTimeAttribute AttributeIspEditSpcObject => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[13];
		public static IRunTimeAttribute AttributeIspOpenAutoSize => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[14];
		public static IRunTimeAttribute AttributeIspSpcRefresh => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[15];
		public static IRunTimeAttribute AttributeIspStartUpLocation => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[16];
		public static IRunTimeAttribute AttributeImStartUpLocation => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[17];
		public static IRunTimeAttribute AttributeImSelectionMethod => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[18];
		public static IRunTimeAttribute AttributeImLastSelectedMaxCount => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[19];
		public static IRunTimeAttribute AttributeImDensityCheck => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[20];
		public static IRunTimeAttribute AttributeImHatchCheck => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[21];
		public static IRunTimeAttribute AttributeImLockStampEditing => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[22];
		public static IRunTimeAttribute AttributeImApplyColor => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[23];
		public static IRunTimeAttribute AttributeImShowMainWindow => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[24];
		public static IRunTimeAttribute AttributeViewGroupsWithElementsOnly => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[25];
		/// <summary>
		/// Role descriptors follow the last attribute, starting at index 26; adding an attribute
		/// before them moves every role.
		/// </summary>
		public static IRunTimeRole RoleUser => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[26];
		public static IRunTimeRole RoleAdditionalUserOptions => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[27];
		public static IRunTimeRole RoleRecent => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[28];
		public static IRunTimeRole RoleUserRecent => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[29];
		public static IRunTimeRole RoleFavoritesCatalog => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[30];
		public static IRunTimeRole RoleStoredConditions => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[31];

		/// <summary>
		/// Enum settings are stored as a boxed int. Unboxing must name the exact boxed type, so the
		/// getter unboxes to int first and then converts to uint and the enum. The unchecked int to
		/// uint step keeps the bit pattern, so a stored -1 becomes 4294967295 before the enum cast.
		/// </summary>
		public ColorHighlight ClientColorHighlight
		{
			get { return (ColorHighlight)(uint)(int)GetMemberValue(AttributeClientColorHighlight); }
			// Reverses the getter's path, from enum to uint to int, so the boxed value is always
			// an int that the getter can unbox.
			set { SetMemberValue(AttributeClientColorHighlight, (int)(uint)value); }
		}
		public ColorTheme ClientColorTheme
		{
			get { return (ColorTheme)(uint)(int)GetMemberValue(AttributeClientColorTheme); }
			set { SetMemberValue(AttributeClientColorTheme, (int)(uint)value); }
		}
		public GroupDisplayMode DefaultGroupDisplayMode
		{
			get { return (GroupDisplayMode)(uint)(int)GetMemberValue(AttributeDefaultGroupDisplayMode); }
			set { SetMemberValue(AttributeDefaultGroupDisplayMode, (int)(uint)value); }
		}
		/// <summary>
		/// Unboxed directly as int; a stored value boxed as any other numeric type, such as long,
		/// would throw InvalidCastException on read.
		/// </summary>
		public int FastSearchStartSymbolsCount
		{
			get { return (int)GetMemberValue(AttributeFastSearchStartSymbolsCount); }
			set { SetMemberValue(AttributeFastSearchStartSymbolsCount, value); }
		}
		public ApplyColor ImApplyColor
		{
			get { return (ApplyColor)(uint)(int)GetMemberValue(AttributeImApplyColor); }
			set { SetMemberValue(AttributeImApplyColor, (int)(uint)value); }
		}
		/// <summary>
		/// Boolean settings unbox directly, so if the member value were null the read would throw
		/// NullReferenceException instead of returning false.
		/// </summary>
		public bool ImDensityCheck
		{
			get { return (bool)GetMemberValue(AttributeImDensityCheck); }
			set { SetMemberValue(AttributeImDensityCheck, value); }
		}
		public bool ImHatchCheck
		{
			get { return (bool)GetMemberValue(AttributeImHatchCheck); }
			set { SetMemberValue(AttributeImHatchCheck, value); }
		}
		/// <summary>
		/// Same direct int unboxing as FastSearchStartSymbolsCount; the setter does not check the
		/// range of the value.
		/// </summary>
		public int ImLastSelectedMaxCount
		{
			get { return (int)GetMemberValue(AttributeImLastSelectedMaxCount); }
			set { SetMemberValue(AttributeImLastSelectedMaxCount, value); }
		}
		public bool ImLockStampEditing
		{
			get { return (bool)GetMemberValue(AttributeImLockStampEditing); }
			set { SetMemberValue(AttributeImLockStampEditing, value); }
		}
		public bool ImSelectionMethod
		{
			get { return (bool)GetMemberValue(AttributeImSelectionMethod); }
			set { SetMemberValue(AttributeImSelectionMethod, value); }
		}
		public bool ImShowMainWindow
		{
			get { return (bool)GetMemberValue(AttributeImShowMainWindow); }
			set { SetMemberValue(AttributeImShowMainWindow, value); }
		}
		/// <summary>
		/// A string cast accepts null, so an unset location reads as null rather than throwing.
		/// </summary>
		public string ImStartUpLocation
		{
			get { return (string)GetMemberValue(AttributeImStartUpLocation); }
			set { SetMemberValue(AttributeImStartUpLocation, value); }
		}
		public bool IspAutoConjuration
		{
			get { return (bool)GetMemberValue(AttributeIspAutoConjuration); }
			set { SetMemberValue(AttributeIspAutoConjuration, value); }
		}
		public bool IspAutoDimensionByGeometry
		{
			get { return (bool)GetMemberValue(AttributeIspAutoDimensionByGeometry); }
			set { SetMemberValue(AttributeIspAutoDimensionByGeometry, value); }
		}
		public bool IspChangeMaterialMsg
		{
			get { return (bool)GetMemberValue(AttributeIspChangeMaterialMsg); }
			set { SetMemberValue(AttributeIspChangeMaterialMsg, value); }
		}
		public bool IspCreateSpcObject
		{
			get { return (bool)GetMemberValue(AttributeIspCreateSpcObject); }
			set { SetMemberValue(AttributeIspCreateSpcObject, value); }
		}
		public bool IspEditSpcObject
		{
			get { return (bool)GetMemberValue(AttributeIspEditSpcObject); }
			set { SetMemberValue(AttributeIspEditSpcObject, value); }
		}
		public bool IspOpenAutoSize
		{
			get { return (bool)GetMemberValue(AttributeIspOpenAutoSize); }
			set { SetMemberValue(AttributeIspOpenAutoSize, value); }
		}
		public bool IspPosLeader3D
		{
			get { return (bool)GetMemberValue(AttributeIspPosLeader3D); }
			set { SetMemberValue(AttributeIspPosLeader3D, value); }
		}
		public bool IspRestoreSelect
		{
			get { return (bool)GetMemberValue(AttributeIspRestoreSelect); }
			set { SetMemberValue(AttributeIspRestoreSelect, value); }
		}
		public bool IspSpcRefresh
		{
			get { return (bool)GetMemberValue(AttributeIspSpcRefresh); }
			set { SetMemberValue(AttributeIspSpcRefresh, value); }
		}
		/// <summary>
		/// Stored and read the same way as ImStartUpLocation but through its own attribute at index
		/// 16.
		/// </summary>
		public string IspStartUpLocation
		{
			get { return (string)GetMemberValue(AttributeIspStartUpLocation); }
			set { SetMemberValue(AttributeIspStartUpLocation, value); }
		}
		public bool ObjectsAutoSave
		{
			get { return (bool)GetMemberValue(AttributeObjectsAutoSave); }
			set { SetMemberValue(AttributeObjectsAutoSave, value); }
		}
		public bool OpenAllPartSizes
		{
			get { return (bool)GetMemberValue(AttributeOpenAllPartSizes); }
			set { SetMemberValue(AttributeOpenAllPartSizes, value); }
		}
		public bool ViewApplicableOnly
		{
			get { return (bool)GetMemberValue(AttributeViewApplicableOnly); }
			set { SetMemberValue(AttributeViewApplicableOnly, value); }
		}
		public bool ViewGroupsWithElementsOnly
		{
			get { return (bool)GetMemberValue(AttributeViewGroupsWithElementsOnly); }
			set { SetMemberValue(AttributeViewGroupsWithElementsOnly, value); }
		}


		/// <summary>
		/// Read-only: there is no setter, so members are added to or removed from the returned
		/// collection rather than by replacing it.
		/// </summary>
		public ICoreObjectWrapperCollection<IAdditionalUserOptionsData> AdditionalUserOptions => (ICoreObjectWrapperCollection<IAdditionalUserOptionsData>)GetMemberValue(RoleAdditionalUserOptions);


		/// <summary>
		/// Single-valued role; the setter hands the object to SetMemberValue as given, with no cast
		/// or null check here.
		/// </summary>
		public IFavoritesCatalogFromSecurityData FavoritesCatalog
		{
			get => (IFavoritesCatalogFromSecurityData)GetMemberValue(RoleFavoritesCatalog);
			set => SetMemberValue(RoleFavoritesCatalog, value);
		}


		/// <summary>
		/// Collection view of the same role that the three recent-item helpers below use.
		/// </summary>
		public ICoreObjectWrapperCollection<IAbleToBeRecentData> Recent => (ICoreObjectWrapperCollection<IAbleToBeRecentData>)GetMemberValue(RoleRecent);
		/// <summary>
		/// Asks the base EnsureByRole for the link between this object and obj under the recent
		/// role and casts the result to IUserRecent. The cast of obj to ICoreObject throws if obj
		/// does not implement it.
		/// </summary>
		public IUserRecent EnsureRoleRecent(IAbleToBeRecentData obj)
		{
			return (IUserRecent)this.EnsureByRole(RoleRecent, (ICoreObject)obj);
		}

		/// <summary>
		/// Looks up the existing link for obj under the recent role; the null case is treated as
		/// "no link" by RemoveRoleRecent.
		/// </summary>
		public IUserRecent GetRoleRecent(IAbleToBeRecentData obj)
		{
			return (IUserRecent)this.GetByRole(RoleRecent, (ICoreObject)obj);
		}

		/// <summary>
		/// Returns false when GetRoleRecent finds no link. Otherwise it deletes the link object,
		/// not obj itself, and returns true.
		/// </summary>
		public bool RemoveRoleRecent(IAbleToBeRecentData obj)
		{
			var item = GetRoleRecent(obj);
			if (item == null)
			{
				return false;
			}
			((ICoreObject)item).PrivateDelete();
			return true;
		}

		/// <summary>
		/// Read-only collection role, exposed the same way as AdditionalUserOptions.
		/// </summary>
		public ICoreObjectWrapperCollection<IStoredConditionFromSecurityData> StoredConditions => (ICoreObjectWrapperCollection<IStoredConditionFromSecurityData>)GetMemberValue(RoleStoredConditions);


		/// <summary>
		/// Single-valued role linking these options to a user; read and written through the role
		/// descriptor at index 26.
		/// </summary>
		public IUserData User
		{
			get => (IUserData)GetMemberValue(RoleUser);
			set => SetMemberValue(RoleUser, value);
		}


		/// <summary>
		/// A separate role from Recent (index 29 rather than 28), typed directly as the IUserRecent
		/// link objects.
		/// </summary>
		public ICoreObjectWrapperCollection<IUserRecent> UserRecent => (ICoreObjectWrapperCollection<IUserRecent>)GetMemberValue(RoleUserRecent);
	}
}
