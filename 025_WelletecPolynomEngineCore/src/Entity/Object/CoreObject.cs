/*
 * Represents one runtime object: an identifier, a runtime class description, and a table of member
 * slots created on first use for attributes, single-valued roles and collection roles. Reads check
 * the member's read right, then use the cached value or load it through the owning manager when
 * the object's state allows loading. Writes check rights, skip unchanged values, validate, store,
 * notify, record the change and recompute any hash attributes that depend on the value. Lifecycle
 * state and storage type sit in a StateStorage, the object's cached right in a RightStorage.
 * Events go out through the manager's subscriptions manager unless notifications are cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Entity.Object.Member;
using Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.Tools;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Core.Resources;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Exceptions;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Core.Entity.Object;

public class CoreObject : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable,
   IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, ICoreObjectState
{
   /// <summary>
   /// Half of DataVault.DefaultCacheTimeSpan; if that span were 10 minutes, this one would be 5.
   /// </summary>
   public static readonly TimeSpan DefaultCacheTimeSpan = DataVault.DefaultCacheTimeSpan/2d;

   /// <summary>
   /// Keyed by the member's Index. A value is either the member itself or a soft-reference keeper
   /// around it, and GetCoreObjectMember unwraps both. Every read and write of this table happens
   /// under lock(_members). The lock is a reentrant Monitor, so the Ensure methods can run inside
   /// callers that already hold it.
   /// </summary>
   private readonly Dictionary<short, object> _members = [];
   
   public ICoreObjectManager ObjectManager { get; }
   
   public IRunTimeClass TypeInfo { get; }

   #region Init
   /// <summary>
   /// The default storage type is Persistent, so a transient class must be created with an explicit
   /// non-persistent storage type, or this constructor throws.
   /// </summary>
   protected CoreObject(ICoreObjectManager owner, IRunTimeClass typeInfo, CoreObjectIdentifier identifier,
      CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Created)
   {
      Identifier = identifier;
      ArgumentNullException.ThrowIfNull(typeInfo);
      if (typeInfo.IsTransient &&
          storageType is CoreObjectStorageType.Persistent or CoreObjectStorageType.Permanent) {
         throw new Exception(ErrorStrings.CreatePersistentObject);
      }
      TypeInfo = typeInfo;
      ObjectManager = owner;
      // Each object gets its own state and rights storage. The initial state is set before the
      // storage type is assigned.
      _stateStorage = new StateStorage();
      _stateStorage.SetState(state);
      _stateStorage.AssignStorageType(storageType);
      _rightStorage = new RightStorage();
   }

   /// <summary>
   /// Runs the manager's optional completion hook. Nothing happens when CompleteCreator is null.
   /// </summary>
   private void CompleteCreate()
   {
      ObjectManager.CompleteCreator?.CompleteCreate(this);
   }

   /// <summary>
   /// Asks the manager to delete this object, passing !IsTransient as the second argument. If
   /// deletion throws, the state captured beforehand is restored and the same exception is rethrown
   /// with its stack trace.
   /// </summary>
   public void PrivateDelete()
   {
      ObjectState stateCopy = State;
      try {
         Manager.DeleteObject((CoreObject) this, !IsTransient, true);
      }
      catch(Exception ex) {
         this.SetState(stateCopy);
         throw;
      }
   }

   /// <summary>
   /// Overridable hook that hands the object to the manager's optional PrepareDeleter before
   /// deletion.
   /// </summary>
   public virtual void PrepareDelete()
   {
      ObjectManager.PrepareDeleter?.PrepareDelete(this);
   }

   /// <summary>
   /// Base implementation reports no conflict. Subclasses may override it.
   /// </summary>
   public virtual bool IsThereConflict()
   {
      return false;
   }

   /// <summary>
   /// A null object is unequal to every identifier, even a null one. Otherwise the identifiers are
   /// compared.
   /// </summary>
   public static bool operator ==(CoreObject? obj, CoreObjectIdentifier? id)
   {
      return obj is not null && obj.Identifier.Equals(id);
   }

   public static bool operator !=(CoreObject? obj, CoreObjectIdentifier? id)
   {
      return !(obj == id);
   }

   /// <summary>
   /// Goes through the private Equals(ICoreObject), which compares by identifier.
   /// </summary>
   public static bool operator ==(CoreObject? leftObj, ICoreObject? rightObj)
   {
      return leftObj is not null && leftObj.Equals(rightObj);
   }

   public static bool operator !=(CoreObject? leftObj, ICoreObject? rightObj)
   {
      return !(leftObj == rightObj);
   }

   /// <summary>
   /// Two references to the same instance, including two nulls, are equal. Two distinct instances
   /// are equal when their identifiers are equal, so separately loaded copies of the same stored
   /// object compare equal.
   /// </summary>
   public static bool operator ==(CoreObject? leftObj, CoreObject? rightObj)
   {
      if (ReferenceEquals(leftObj, rightObj)) {
         return true;
      }
      if (leftObj is null) {
         return false;
      }
      return rightObj is not null && leftObj.Identifier.Equals(rightObj.Identifier);
   }

   public static bool operator !=(CoreObject? leftObj, CoreObject? rightObj)
   {
      return !(leftObj == rightObj);
   }

   /// <summary>
   /// Mirror overloads so that an ICoreObject on the left side resolves to the same identifier
   /// comparison.
   /// </summary>
   public static bool operator ==(ICoreObject? leftObj, CoreObject? rightObj)
   {
      return rightObj == leftObj;
   }

   public static bool operator !=(ICoreObject? leftObj, CoreObject? rightObj)
   {
      return rightObj != leftObj;
   }

   /// <summary>
   /// A CoreObject argument is compared by Identifier. Any other IIdentificable is compared through
   /// its GetIdentifier result.
   /// </summary>
   public bool Equals(IIdentificable? other)
   {
      if (other is CoreObject coreObject) {
         return Equals(coreObject);
      }
      return other != null && Identifier.Equals(other.GetIdentifier());
   }

   /// <summary>
   /// Only CoreObject instances can be equal here. Another IIdentificable with the same identifier
   /// returns false from this overload, unlike Equals(IIdentificable).
   /// </summary>
   public override bool Equals(object? other)
   {
      return other is CoreObject coreObject && Equals(coreObject);
   }

   private bool Equals(ICoreObject? other)
   {
      return Equals((CoreObject)other);
   }

   private bool Equals(CoreObject? other)
   {
      if (ReferenceEquals(other, null)) {
         return false;
      }
      if (!ReferenceEquals(this, other)) {
         return Identifier.Equals(other.Identifier);
      }
      return true;
   }

   /// <summary>
   /// Derived from Identifier only, which matches the identifier-based equality above: equal
   /// objects always produce the same hash.
   /// </summary>
   public override int GetHashCode()
   {
      return Identifier.GetHashCode();
   }
   #endregion Init
   #region IMemberSubscription

   /// <summary>
   /// Kept in the state storage. EmitEvent reads it to decide whether subscribers are notified.
   /// </summary>
   public bool CancelNotifications
   {
      get { return _stateStorage.CancelNotifications; }
      private set { _stateStorage.CancelNotifications = value; }
   }

   /// <summary>
   /// Attributes are ignored. A multiple role toggles the flag on its collection member, creating
   /// that member if it does not exist yet. A single role has no member-level flag, so the whole
   /// object's CancelNotifications is toggled, which silences every event this object emits.
   /// </summary>
   protected void CancelMemberNotifications(IRunTimeClassifierMember classifierMember,
      bool cancelNotificationsValue)
   {
      if (classifierMember is not IRunTimeRole roleMember) {
         return;
      }
      if (roleMember.IsMultiple) {
         IManyEndMember manyEnd = GetManyEndMember(roleMember);
         if (manyEnd != null) {
            manyEnd.CancelNotifications = cancelNotificationsValue;
         }
      }
      else {
         CancelNotifications = cancelNotificationsValue;
      }
   }

   /// <summary>
   /// Non-role members are ignored. Collection roles publish through their many-end member, and
   /// single roles through RoleMemberExtension.EmitRoleEvent.
   /// </summary>
   protected void EmitMemberEvent(IRunTimeClassifierMember classifierMember, Event anEvent)
   {
      if (classifierMember is not IRunTimeRole roleMember) {
         return;
      }
      if (roleMember.IsMultiple) {
         ((IPublisher)GetManyEndMember(roleMember))?.EmitEvent(anEvent);
      }
      else {
         RoleMemberExtension.EmitRoleEvent(this, roleMember, anEvent);
      }
   }
   #endregion IMemberSubscription
   #region IMemberAccess
   /// <summary>
   /// The member is first normalized against TypeInfo. Attributes return the access-checked value.
   /// Multiple roles return the public collection. Single roles return the referenced object, or
   /// null when it is empty, unreadable or deleted.
   /// </summary>
   public object GetMemberValue(IRunTimeClassifierMember member)
   {
      var rem = GetValidRunTimeClassifierMember(member);
      switch(rem) {
         case IRunTimeAttribute attr:
            return GetAttributeValue(attr);
         case IRunTimeRole roleInfo: {
            return roleInfo.IsMultiple ? GetManyEndValue(roleInfo) : GetOneEndRoleValue(roleInfo);
         }
         default:
            throw new ArgumentException("member");
      }
   }

   /// <summary>
   /// Assigning to a multiple role is silently ignored; collections change through their own
   /// members. For a single role the value is cast to ICoreObject, so a value of another type
   /// throws InvalidCastException.
   /// </summary>
   public void SetMemberValue(IRunTimeClassifierMember member, object value)
   {
      var rem = GetValidRunTimeClassifierMember(member);
      switch(rem) {
         case IRunTimeAttribute attr:
            SetAttributeValue(attr, value);
            break;
         case IRunTimeRole { IsMultiple: false } roleInfo:
            SetOneEndRoleValue(roleInfo, (ICoreObject?)value);
            break;
         case IRunTimeRole { IsMultiple: true }:
            break;
         default:
            throw new ArgumentException("member");
      }
   }

   /// <summary>
   /// Name lookup goes through TypeInfo.TryGetMember. An unknown name throws ArgumentException
   /// naming the member and the class.
   /// </summary>
   public object? GetMemberValue(string memberName)
   {
      if (!TypeInfo.TryGetMember(memberName, out var member)) {
         throw new ArgumentException($"Member \"{memberName}\" not found in class \"{TypeInfo.FullName}\"");
      }
      return GetMemberValue(member);
   }

   public void SetMemberValue(string memberName, object? value)
   {
      if (!TypeInfo.TryGetMember(memberName, out var member)) {
         throw new ArgumentException($"Member \"{memberName}\" not found in class \"{TypeInfo.FullName}\"");
      }
      SetMemberValue(member, value);
   }
   #endregion IMemberAccess

   /// <summary>
   /// Works only when the role's many-end member is a many-to-many end. For any other kind the "as"
   /// cast yields null and so does the method. GetByRole below follows the same rule.
   /// </summary>
   protected ICoreObject? EnsureByRole(IRunTimeRole role, ICoreObject? coreObject)
   {
      return (GetManyEndMember(role) as IManyToManyEndMember)?.Ensure(coreObject);
   }

   protected ICoreObject? GetByRole(IRunTimeRole role, ICoreObject coreObject)
   {
      return (GetManyEndMember(role) as IManyToManyEndMember)?.GetIfExists(coreObject);
   }

   /// <summary>
   /// The member found by name is cast to IRunTimeRole, so it must be a role.
   /// </summary>
   public CoreObjectIdentifier GetMemberReference(string name, bool fetch = true)
   {
      return GetMemberReference((IRunTimeRole)this.GetRunTimeMember(name), fetch);
   }

   /// <summary>
   /// Only single-valued roles are accepted. raiseException is true, so a reference that cannot be
   /// fetched throws NeedRefreshObjectSpaceCoreException. With fetch false, an unloaded reference
   /// comes back as CoreObjectIdentifier.Empty.
   /// </summary>
   public CoreObjectIdentifier GetMemberReference(IRunTimeRole role, bool fetch = true)
   {
      if (role.IsMultiple) {
         throw new ArgumentException("Wrong multiplicity for role " + role.FullName + ", expected one end role.");
      }
      return GetIdentifierByRole((IRunTimeRole)GetValidRunTimeClassifierMember(role), raiseException: true, fetch: fetch);
   }

   private IRunTimeClassifierMember GetValidRunTimeClassifierMember(IRunTimeClassifierMember member)
   {
      return TypeInfo.GetValidRunTimeClassifierMember(member);
   }

   public int ObjectId => Identifier.ObjectId;

   public short TypeId => Identifier.TypeId;

   public CoreObjectIdentifier Identifier { get; }

   public bool IsEmpty => Identifier.IsEmpty;

   internal CoreObjectManager Manager => (CoreObjectManager)ObjectManager;

   private WeakReference<ICoreObject>? _weakReference;
   /// <summary>
   /// Created on first access and then reused for the lifetime of the object.
   /// </summary>
   public WeakReference<ICoreObject> AsWeakReference => _weakReference ?? (_weakReference = new WeakReference<ICoreObject>(this));

   /// <summary>
   /// Unwraps a slot value from _members. A soft-reference keeper is read with GetStoredObject,
   /// passing a span derived from CoreObjectMember.DefaultCacheTimeSpan, when updateAccessTime is
   /// set, and through StoredObject otherwise. A slot of any other type throws
   /// ArgumentOutOfRangeException.
   /// </summary>
   private static ICoreObjectMember? GetCoreObjectMember(object? member, bool updateAccessTime)
   {
      return member switch {
         null => null,
         ICoreObjectMember coreObjectMember => coreObjectMember,
         ISoftReference<ICoreObjectMember> softReference =>
            updateAccessTime ? softReference.GetStoredObject(SoftReferenceProcessorStatic.Instance.CalculateTimeSpan(CoreObjectMember.DefaultCacheTimeSpan)) : softReference.StoredObject,
         _ => throw new ArgumentOutOfRangeException(nameof(member), member, default),
      };
   }
   /// <summary>
   /// Chooses the collection member class from the role's multiplicity. One-to-one and many-to-one
   /// roles have no collection, so asking for one throws InvalidOperationException.
   /// </summary>
   private ManyEndMember CreateManyEndMember(IRunTimeRole role)
   {
      return role.Kind switch {
         MultiplicityKind.OneToOne or MultiplicityKind.ManyToOne => throw new InvalidOperationException(),
         MultiplicityKind.OneToMany => new OneToManyEndMember(this, role),
         MultiplicityKind.ManyToMany => new ManyToManyEndMember(this, role),
         MultiplicityKind.ToAssociationClass => new AssociationClassManyEndMember(this, role),
         _ => throw new Exception(ErrorStrings.MultiplicityKindNotDefine),
      };
   }

   #region Member
   /// <summary>
   /// Returns the existing slot if there is one. Otherwise a new member is created. In a Created or
   /// Creating object there is nothing stored to load, so the member is marked fetched; otherwise
   /// it is initialized.
   /// </summary>
   private IOneEndMember EnsureOneEndMember(IRunTimeRole role)
   {
      lock (_members) {
         if (InnerGetMember(role) is IOneEndMember copyMemeber) {
            return copyMemeber;
         }
         copyMemeber = new OneEndMember(this, role);
         if (IsCreated || IsCreating) {
            copyMemeber.SetFetched();
         }
         else {
            copyMemeber.Init();
         }
         // The member is wrapped in OneEndMemberKeeper unless the object is transient or the
         // role's association class is exactly this object's class. A role with no association
         // class info compares null to TypeInfo and is therefore wrapped.
         if (!IsTransient && role.AssociationClassInfo?.AssociationClass != TypeInfo) {
            _members[role.Index] = new OneEndMemberKeeper(copyMemeber);
         }
         else {
            _members[role.Index] = copyMemeber;
         }

         return copyMemeber;
      }
   }
   
   /// <summary>
   /// Same get-or-create pattern as EnsureOneEndMember. The attribute's default value is assigned
   /// after SetFetched or Init.
   /// </summary>
   private IAttributeMember EnsureAttributeMember(IRunTimeAttribute attribute)
   {
      lock (_members) {
         if (InnerGetMember(attribute) is IAttributeMember copyMemeber) {
            return copyMemeber;
         }
         copyMemeber = new AttributeMember(this, attribute);
         if (IsCreated || IsCreating) {
            copyMemeber.SetFetched();
         }
         else {
            copyMemeber.Init();
         }
         var def = CoreObjectFactory.GetDefaultAttributeValue(attribute);

         copyMemeber.Value = def;
         // String, Image, Binary and Rtf attributes of non-transient objects go into a
         // BigAttributeMemberKeeper. Every other attribute, and every attribute of a transient
         // object, is stored directly.
         bool isBig = !IsTransient && attribute is IRunTimePrimitiveAttribute
         {
            DataType: RunTimePrimitiveDataType.String
            or RunTimePrimitiveDataType.Image or RunTimePrimitiveDataType.Binary or RunTimePrimitiveDataType.Rtf
         };
         if (isBig) {
            _members[((IRunTimePrimitiveAttribute)attribute).Index] = new BigAttributeMemberKeeper(copyMemeber);
         }
         else {
            _members[attribute.Index] = copyMemeber;
         }

         return copyMemeber;
      }
   }
   
   #endregion Member

   #region ManyEnd

   /// <summary>
   /// Stores only the identifier and marks the member fetched. A previously cached Value may now
   /// point elsewhere; GetValueByRole notices the mismatch and reloads.
   /// </summary>
   private void SetOneEndValue(IRunTimeRole role, CoreObjectIdentifier objectIdentifier)
   {
      lock (_members) {
         var member = EnsureOneEndMember(role);
         member.Identifier = objectIdentifier;
         member.SetFetched();
      }
   }

   /// <summary>
   /// Stores the identifier and the object together, so the next GetValueByRole can reuse the
   /// instance without asking the manager. A null object stores CoreObjectIdentifier.Empty.
   /// </summary>
   private void SetOneEndValue(IRunTimeRole role, ICoreObject? coreObject)
   {
      lock (_members) {
         var member = (OneEndMember)EnsureOneEndMember(role);
         member.Identifier = coreObject?.Identifier ?? CoreObjectIdentifier.Empty;
         member.Value = coreObject;
         member.SetFetched();
      }
   }

   internal bool ContainsMember(string name)
   {
      return TypeInfo.ContainsMember(name);
   }

   /// <summary>
   /// Falls back to the bare identifier when TypeInfo is null, otherwise produces "ClassName:
   /// identifier".
   /// </summary>
   public override string ToString()
   {
      if (TypeInfo == null) {
         return Identifier.ToString();
      }
      return $"{TypeInfo.Name}: {Identifier}";
   }

   #region IMemberAccessControl
      
   /// <summary>
   /// Looks up the slot without creating it; an absent slot yields null. Reading refreshes the
   /// soft-reference access time (updateAccessTime true).
   /// </summary>
   private ICoreObjectMember? InnerGetMember(IRunTimeClassifierMember classifierMember)
   {
      lock (_members) {
         var value = _members.GetValueOrDefault(classifierMember.Index);
         return GetCoreObjectMember(value, true);
      }
   }

   /// <summary>
   /// Has no lock and no existing-slot check; callers hold the lock and have already checked. The
   /// new member overwrites the slot. It is stored directly for transient objects and in a keeper
   /// otherwise.
   /// </summary>
   private ManyEndMember InnerEnsureManyEndMember(IRunTimeRole role)
   {
      ManyEndMember copyMemeber = CreateManyEndMember(role);
         
      if (IsCreated || IsCreating) {
         copyMemeber.SetFetched();
      }
      else {
         copyMemeber.Init();
      }

      _members[role.Index] = IsTransient ? copyMemeber : ManyEndMemberKeeper.CreateMemberKeeper(copyMemeber);
      return copyMemeber;
   }

   /// <summary>
   /// Collection ends that belong to an association class come in pairs. When one end is created,
   /// the matching end on this object is found or created, and the two are linked to each other.
   /// Callers can then reach either end and get a consistent pair. A role missing from this class
   /// throws InvalidOperationException.
   /// </summary>
   private ManyEndMember EnsureManyEndMember(IRunTimeRole role)
   {
      lock (_members) {
         if (InnerGetMember(role) is ManyEndMember manyEnd) {
            return manyEnd;
         }
         manyEnd = InnerEnsureManyEndMember(role);
         switch (manyEnd) {
            case AssociationClassManyEndMember associationClassManyEndMember: {
               if (!this.TryGetRoleInfo(role.AssociationClassInfo.TargetEnd, out var targetRole)) {
                  throw new InvalidOperationException();
               }
               var targetMember = (ManyEndMember) InnerGetMember(targetRole) ?? InnerEnsureManyEndMember(targetRole);
               associationClassManyEndMember.SetTargetMember((IManyToManyEndMember) targetMember);
               ((ManyToManyEndMember) targetMember).SetAssociationClassEndMember(associationClassManyEndMember);
               break;
            }
            case ManyToManyEndMember manyToManyAssociationMember: { //role - другой конец
               if (!this.TryGetRoleInfo(role.AssociationClassInfo.AssociationClassEnd, out var associationClassRole)) {
                  throw new InvalidOperationException();
               }
               var associationClassMember = (AssociationClassManyEndMember) InnerGetMember(associationClassRole)
                                            ?? (AssociationClassManyEndMember) InnerEnsureManyEndMember(associationClassRole);
               
               manyToManyAssociationMember.SetAssociationClassEndMember(associationClassMember);
               associationClassMember.SetTargetMember(manyToManyAssociationMember);
               break;
            }
         }
         return manyEnd;
      }
   }

   /// <summary>
   /// Any failure is passed through Global.ExceptionHandler, and the exception it returns is
   /// thrown.
   /// </summary>
   private ICoreObjectCollection? GetManyEndValue(IRunTimeRole role)
   {
      try {
         return EnsureManyEndMember(role).GetPublicCollection();
      }
      catch(Exception e) {
         throw Global.ExceptionHandler(e);
      }
   }
   #endregion IMemberAccessControl
   #endregion ManyEnd
   
   #region IMemberAccess
   /// <summary>
   /// Looks up the member without creating it. Returns false when the slot is absent.
   /// </summary>
   internal bool TryGetMember(IRunTimeClassifierMember classifierMember, out ICoreObjectMember? member)
   {
      lock (_members) {
         member = InnerGetMember(classifierMember);
      }
      return member != null;
   }

   internal bool IsAssociationClass()
   {
      return TypeInfo.IsAssociationClass();
   }

   /// <summary>
   /// The index addresses TypeInfo, and the member at that index must be a role.
   /// </summary>
   internal IManyEndMember GetManyEndMember(int index)
   {
      return GetManyEndMember((IRunTimeRole)TypeInfo[index]);
   }
      
   internal IManyEndMember GetManyEndMember(IRunTimeRole role)
   {
      return EnsureManyEndMember(role);
   }

   /// <summary>
   /// The found member is cast to IManyEndMember, so this must only be called for collection roles.
   /// </summary>
   internal bool TryGetManyEndMember(IRunTimeRole role, out IManyEndMember manyEndMember)
   {
      if (TryGetMember(role, out var member)) {
         manyEndMember = (IManyEndMember)member;
         return true;
      }
      manyEndMember = null;
      return false;
   }

   /// <summary>
   /// Returns null when the association end does not map to a role of this object's class.
   /// </summary>
   internal IManyEndMember? GetManyEndMember(IRunTimeAssociationEnd end)
   {
      if (!this.TryGetRoleInfo(end, out var role)) {
         return null;
      }
      return EnsureManyEndMember(role);
   }

   /// <summary>
   /// Get-or-create and read happen under one lock, so a concurrent write cannot slip in between
   /// them.
   /// </summary>
   private object GetAttributeValue(IRunTimeAttribute attr, bool checkAccess = true)
   {
      lock (_members) {
         var attrMember = EnsureAttributeMember(attr);
         try {
            return SafeGetAttributeValue(attrMember, checkAccess);
         }
         catch(Exception exception) {
            throw Global.ExceptionHandler(exception);
         }
      }
   }
      
   /// <summary>
   /// Conversion happens before the lock; for example, an int 5 for a Double attribute becomes
   /// 5.0d. A null value stays null.
   /// </summary>
   internal void SetAttributeValue(IRunTimeAttribute attr, object? value, bool checkAccess = true)
   {
      value = value == null ? null : Convert.ChangeType(value, attr.TargetType);
      lock (_members) {
         this.CheckChangeValue(attr, checkAccess);
         var attrMember = EnsureAttributeMember(attr);
         // The old value is read with the same checkAccess flag, and the read may fetch from
         // storage. An equal new value returns here with no notification, change tracking or hash
         // update.
         object oldValue = GetPrimitiveAttributeValue(attrMember, checkAccess);
         if (Equals(oldValue, value)) {
            return;
         }

         // A current object with permanent storage cannot be changed. The check runs after the
         // equality test, so assigning the same value does not throw.
         if (IsCurrent && IsPermanent) {
            throw new ChangePermanentObjectException();
         }
         AttributeSetValueHandler.CheckValue(attr, value);
         SafeSetValue(attr, value);
         this.NotifyValueChangedMember(attr);
         this.TrackChangePrimitiveMember(attr, oldValue, value);
         if (!attr.HasHashAttributes) {
            return;
         }
         // Each dependent hash attribute is recomputed by a recursive SetAttributeValue call. A
         // null value resets it to its default. Because equal values return early, an unchanged
         // hash stops the recursion.
         byte[]? bytes = GetValueBytes(attr, value);
         foreach (IRunTimeAttribute secondaryHashAttr in attr.HashAttributes) {
            SetAttributeValue(secondaryHashAttr, bytes == null
               ? CoreObjectFactory.GetDefaultAttributeValue(secondaryHashAttr)
               : CalculateHash(secondaryHashAttr, bytes));
         }
      }
   }
   
   /// <summary>
   /// Strings and Rtf are encoded as UTF-16 little-endian; for example "ab" becomes the four bytes
   /// 61 00 62 00. Binary and Image values are returned as the same array. Any other attribute kind
   /// throws ArgumentException.
   /// </summary>
   public static byte[]? GetValueBytes(IRunTimeAttribute runTimeAttribute, object? value)
   {
      if (value == null) {
         return null;
      }
      if (runTimeAttribute is IRunTimePrimitiveAttribute attr) {
         switch (attr.DataType) {
            case RunTimePrimitiveDataType.String:
            case RunTimePrimitiveDataType.Rtf:
               return System.Text.Encoding.Unicode.GetBytes((string)value);
            case RunTimePrimitiveDataType.Binary:
            case RunTimePrimitiveDataType.Image:
               return (byte[])value;
         }
      }

      throw new ArgumentException("runTimeAttribute");
   }

   /// <summary>
   /// Integer hash attributes get Fnv1A.ComputeHash32 and Guid hash attributes get
   /// FastMd5.CalculateToGuid. Any other data type, or a non-primitive attribute, yields null,
   /// which SetAttributeValue then tries to store.
   /// </summary>
   public static object? CalculateHash(IRunTimeAttribute hashAttribute, Byte[] bytes)
   {
      return hashAttribute is not IRunTimePrimitiveAttribute primitiveHashAttribute
         ? null
         : primitiveHashAttribute.DataType switch {
            RunTimePrimitiveDataType.Integer => CalculateInt32Hash(bytes),
            RunTimePrimitiveDataType.Guid => CalculateGuidHash(bytes),
            _ => null,
         };
   }

   private static Int32 CalculateInt32Hash(Byte[] bytes)
   {
      return Fnv1A.ComputeHash32(bytes); 
   }

   private static Guid CalculateGuidHash(Byte[] bytes)
   {
      return FastMd5.CalculateToGuid(bytes);
   }

   /// <summary>
   /// A deleted object reports no references. Otherwise the referenced object is resolved with
   /// fetching on and raiseException true.
   /// </summary>
   private ICoreObject? GetOneEndRoleValue(IRunTimeRole role)
   {
      if (InDeletedState) {
         return null;
      }
      lock (_members) {
         try {
            return GetValueByRole(role, true, DataObjectLoadType.Normal, true);
         }
         catch(Exception e) {
            throw Global.ExceptionHandler(e);
         }
      }
   }

   /// <summary>
   /// Writes to a deleted object are silently ignored. Assigning an object whose identifier already
   /// matches returns before the access check, so the no-op needs no write right.
   /// </summary>
   internal void SetOneEndRoleValue(IRunTimeRole role, ICoreObject? coreObject, bool checkAccess = true)
   {
      if (InDeletedState) {
         return;
      }
      lock (_members) {
         var member = EnsureOneEndMember(role);
         if (coreObject.ToCoreObjectIdentifier().Equals(member.Identifier)) {
            return;
         }
         this.CheckChangeValue(role, checkAccess);
         // The assignment must pass RoleMemberExtension.CanAssignment.
         // SynchronizationValueHelper.AssignOneEnd then performs the actual change through the
         // manager.
         if (!RoleMemberExtension.CanAssignment(this, role, coreObject)) {
            throw new Exception(ErrorStrings.RefereceAttributeAssignmentValue);
         }
         SynchronizationValueHelper.AssignOneEnd(Manager, this, role, coreObject);
      }
   }
   #endregion IMemberAccess
   #region AssignmentValue
   /// <summary>
   /// These low-level setters store values and mark members fetched. They skip access checks,
   /// notifications and change tracking, unlike SetMemberValue.
   /// </summary>
   internal void SetReference(IRunTimeRole role, CoreObjectIdentifier value)
   {
      SetOneEndValue(role, value);
   }

   internal void SetReference(IRunTimeRole role, ICoreObject value)
   {
      SetOneEndValue(role, value);
   }

   /// <summary>
   /// Stores the value as given: no type conversion, no string interning and no hash recomputation.
   /// </summary>
   internal void SetAttribute(IRunTimeAttribute attribute, object value)
   {
      lock (_members) {
         var member = EnsureAttributeMember(attribute);
         member.Value = value;
         member.SetFetched();
      }
   }

   #endregion AssignmentValue
   #region GetValue

   /// <returns>Identifier must not be null</returns>
   private CoreObjectIdentifier InnerGetIdentifierByRole(IOneEndMember oneEndMember, IRunTimeRole role,
      bool raiseException, bool fetch)
   {
      lock (_members) {
         try {
            // First tries to load the whole data object through RefreshDataObject, but only when
            // fetching is allowed, the member is not loaded, it has no local change and the object
            // state permits loading.
            if (fetch && oneEndMember.NeedFetch && !oneEndMember.IsModified && CanFetch()) {
               Manager.RefreshDataObject(this, role, raiseException);
            }

            // A loaded or locally modified member returns its stored identifier. So does an object
            // that cannot fetch, in which case the result may be Empty.
            if (!oneEndMember.NeedFetch || oneEndMember.IsModified || !CanFetch()) {
               return oneEndMember.Identifier ;
            }

            if (fetch == false) {
               return CoreObjectIdentifier.Empty;
            }

            // When the refresh did not fill the member, the identifier is fetched directly and
            // cached. If that also fails, the method throws or returns Empty depending on
            // raiseException.
            if (Manager.TryFetchIdentifierByRole(this, role, raiseException, out var identifier)) {
               SetOneEndValue(role, identifier);
               return identifier;
            }
            if (raiseException) {
               throw new NeedRefreshObjectSpaceCoreException();
            }
            return CoreObjectIdentifier.Empty;
         }
         catch(Exception e) {
            throw Global.ExceptionHandler(e);
         }
      }
   }

   /// <summary>
   /// Defaults to raiseException false, so a reference that cannot be fetched reads as Empty
   /// instead of throwing.
   /// </summary>
   private CoreObjectIdentifier GetIdentifierByRole(IRunTimeRole role, bool raiseException = false, bool fetch = true)
   {
      return InnerGetIdentifierByRole(EnsureOneEndMember(role), role, raiseException, fetch);
   }

   /// <summary>
   /// Returns null for an empty reference or a role the caller may not read. A cached object is
   /// reused only while its identifier matches. Otherwise the manager loads the object and it is
   /// cached on the member.
   /// </summary>
   internal ICoreObject? GetValueByRole(IRunTimeRole role, bool fetch = true,
      DataObjectLoadType loadType = DataObjectLoadType.Normal, bool raiseException = false)
   {
      lock (_members) {
         try {
            var oneEndMember = (OneEndMember)EnsureOneEndMember(role);
            CoreObjectIdentifier identifier = InnerGetIdentifierByRole(oneEndMember, role, raiseException, fetch);
            if (identifier.IsEmpty) {
               return null;
            }
            bool accessRead = GetMemberAccessRead(oneEndMember);
            if (!accessRead) {
               return null;
            }

            var obj = oneEndMember.Value;
            if (obj == null || !obj.Identifier.Equals(identifier)) {
               oneEndMember.Value = obj = Manager.GetObject(identifier, fetch, loadType);
            }
            // A referenced object that is being deleted or is deleted reads as null. A reference
            // that cannot be resolved throws only when raiseException is set and this object
            // itself is not deleted.
            if (obj != null && obj.InDeletedState) {
               obj = null;
            }
            else if (obj == null && !InDeletedState && raiseException) {
               throw new NeedRefreshObjectSpaceCoreException();
            }
            return obj;
         }
         catch(Exception e) {
            throw Global.ExceptionHandler(e);
         }
      }
   }

   /// <summary>
   /// Each branch ends in GetPrimitiveAttributeValue; the switch only confines reads to known data
   /// types. An unknown data type, or an attribute that is neither enumerated nor primitive, throws
   /// ArgumentException.
   /// </summary>
   private object SafeGetAttributeValue(IAttributeMember attributeMember, bool checkAccess = true)
   {
      var attr = (IRunTimeAttribute) attributeMember.TypeInfo;
      switch (attr) {
         case IRunTimeEnumeratedAttribute _:
            return GetIntegerValue(attributeMember, checkAccess);
         case IRunTimePrimitiveAttribute primitiveAttribute:
            switch (primitiveAttribute.DataType) {
               case RunTimePrimitiveDataType.Integer:
                  return GetIntegerValue(attributeMember, checkAccess);
               case RunTimePrimitiveDataType.Double:
                  return GetDoubleValue(attributeMember, checkAccess);
               case RunTimePrimitiveDataType.String:
                  return GetStringValue(attributeMember, checkAccess);
               case RunTimePrimitiveDataType.Boolean:
                  return GetBooleanValue(attributeMember, checkAccess);
               case RunTimePrimitiveDataType.Rtf:
                  return GetRtfValue(attributeMember, checkAccess);
               case RunTimePrimitiveDataType.DateTime:
                  return GetDateTimeValue(attributeMember, checkAccess);
               case RunTimePrimitiveDataType.Image:
               case RunTimePrimitiveDataType.Binary:
                  return GetBinaryValue(attributeMember, checkAccess);
               case RunTimePrimitiveDataType.Long:
                  return GetLongValue(attributeMember, checkAccess);
               case RunTimePrimitiveDataType.Guid:
                  return GetGuidValue(attributeMember, checkAccess);
               default:
                  throw new ArgumentException("DataType");
            }
         default:  
            throw new ArgumentException("attr");
      }
   }
   private object GetIntegerValue(IAttributeMember attributeMember, bool checkAccess = true)
   {
      return GetPrimitiveAttributeValue(attributeMember, checkAccess);
   }
   private object GetLongValue(IAttributeMember attributeMember, bool checkAccess = true)
   {
      return GetPrimitiveAttributeValue(attributeMember, checkAccess);
   }
   private object GetDoubleValue(IAttributeMember attributeMember, bool checkAccess = true)
   {
      return GetPrimitiveAttributeValue(attributeMember, checkAccess);
   }
   private object GetStringValue(IAttributeMember attributeMember, bool checkAccess = true)
   {
      return GetPrimitiveAttributeValue(attributeMember, checkAccess);
   }
   private object GetBooleanValue(IAttributeMember attributeMember, bool checkAccess = true)
   {
      return GetPrimitiveAttributeValue(attributeMember, checkAccess);
   }
   private object GetRtfValue(IAttributeMember attributeMember, bool checkAccess = true)
   {
      return GetPrimitiveAttributeValue(attributeMember, checkAccess);
   }
   private object GetDateTimeValue(IAttributeMember attributeMember, bool checkAccess = true)
   {
      return GetPrimitiveAttributeValue(attributeMember, checkAccess);
   }
   private object GetBinaryValue(IAttributeMember attributeMember, bool checkAccess = true)
   {
      return GetPrimitiveAttributeValue(attributeMember, checkAccess);
   }

   /// <summary>
   /// Bypasses read-right checks. For a single role it returns the identifier, not the object, and
   /// uses raiseException false. Multiple roles throw.
   /// </summary>
   internal object? GetMemberValueDirect(IRunTimeClassifierMember runTimeClassifierMember)
   {
      switch(runTimeClassifierMember) {
         case IRunTimeAttribute attr:
            return GetPrimitiveAttributeValue(EnsureAttributeMember(attr), false);
         case IRunTimeRole roleInfo: {
            if (roleInfo.IsMultiple) {
               throw new ArgumentException("runTimeRole");
            }
            return GetIdentifierByRole(roleInfo);
         }
         default:
            throw new ArgumentOutOfRangeException(nameof(runTimeClassifierMember));
      }
   }

   /// <summary>
   /// Without read right, the attribute's default value is returned instead of an exception.
   /// </summary>
   private object GetPrimitiveAttributeValue(IAttributeMember attributeMember, bool checkAccess)
   {
      var attr = (IRunTimeAttribute) attributeMember.TypeInfo;
      if (checkAccess && !GetMemberAccessRead(attr)) {
         return CoreObjectFactory.GetDefaultAttributeValue(attr);
      }
      
      // Tries a whole-object refresh first; a successful refresh loads this member too.
      if (attributeMember.NeedFetch && CanFetch() && !attributeMember.IsModified) {
         Manager.RefreshDataObject(this, attr, false);
      }
      
      if (!attributeMember.NeedFetch || attributeMember.IsModified) {
         return attributeMember.Value;
      }
      
      // Derived attributes, and objects whose state forbids loading, get the default value rather
      // than a fetch.
      if ( !CanFetch() || attr.IsDerived ) {
         return CoreObjectFactory.GetDefaultAttributeValue(attr);
      }
      
      // Last resort: fetch this one attribute, cache it and mark it fetched, so later reads stop
      // at the check above.
      object value = Manager.FetchDataObjectPrimitiveAttribute(this, attr);
      attributeMember.Value = value;
      attributeMember.SetFetched();
      return value;
   }

   private object GetGuidValue(IAttributeMember attributeMember, bool checkAccess = true)
   {
      return GetPrimitiveAttributeValue(attributeMember, checkAccess);
   }
   
   /// <summary>
   /// Stores a value with no access check or notification; GetMember creates the member if needed.
   /// String and Rtf values are interned, so equal texts share one instance. The member is marked
   /// fetched even for attribute kinds the switch does not handle.
   /// </summary>
   internal void SafeSetValue(IRunTimeAttribute attr, object value)
   {
      ICoreObjectMember attrMember = GetMember(attr);
      switch(attr) {
         case IRunTimeEnumeratedAttribute:
            ((AttributeMember) attrMember).Value = value;
            break;
         case IRunTimePrimitiveAttribute primitiveAttribute:
            switch (primitiveAttribute.DataType) {
               case RunTimePrimitiveDataType.Integer:
               case RunTimePrimitiveDataType.Double:
               case RunTimePrimitiveDataType.Boolean:
               case RunTimePrimitiveDataType.DateTime:
               case RunTimePrimitiveDataType.Long:
               case RunTimePrimitiveDataType.Guid:
                  ((IAttributeMember) attrMember).Value = value;
                  break;
               case RunTimePrimitiveDataType.String:
               case RunTimePrimitiveDataType.Rtf:
                  ((IAttributeMember)attrMember).Value = value == null ? null : string.Intern((string)value);
                  break;
               case RunTimePrimitiveDataType.Binary:
               case RunTimePrimitiveDataType.Image:
                  ((IAttributeMember)attrMember).Value = value;
                  break;
               default:
                  throw new ArgumentException("DataType");
            }
            break;
      }
      attrMember.SetFetched();
   }
   #endregion GetValue
   #region FillThisFromDataObject

   /// <summary>
   /// A permanent data object makes this object permanent only when the object has no local
   /// changes.
   /// </summary>
   public void FillThisFromDataObject(DataObject dataObject, bool force)
   {
      if (!IsModified && dataObject.IsPermanent) {
         SetPermanent();
      }
      foreach ((var key,var value) in dataObject.LoadedValues) {
         var classifierMember = key;
         var val = value;
         var memberCopy = GetMember(classifierMember);
         // Locally modified members are never overwritten. Without force, members that are already
         // loaded are kept as well.
         if( memberCopy.IsModified) {
            continue;
         }
         if (!force && !memberCopy.NeedFetch) {
            continue;
         }

         // Roles receive only an identifier, and the referenced object is resolved lazily later.
         // Attributes are assigned directly, without interning or change notification.
         switch(classifierMember) {
            case IRunTimeRole role:
               SetOneEndValue(role, (CoreObjectIdentifier) val);
               break;
            default:
               ((IAttributeMember)memberCopy).Value = val;
               memberCopy.SetFetched();
               break;
         }
      }
      // Marks the object loaded and asks for the Current state; TryChangeState decides whether the
      // transition is accepted.
      SetLoaded();
      SetCurrent();
   }
   #endregion FillThisFromDataObject

   #region Right

   public bool AccessRead => Right.IsRead;

   public bool AccessWrite => Right.IsWrite;

   /// <summary>
   /// Transient objects are always writable. Any other object without write right throws
   /// AccessWriteDeniedException.
   /// </summary>
   internal void CheckAccessWrite()
   {
      if(IsTransient) {
         return;
      }
      if(!AccessWrite) {
         throw new AccessWriteDeniedException();
      }
   }
   
   /// <summary>
   /// Precedence: an administration session gets full rights, then the optional RightCalculator
   /// hook if it returns a value, then transient objects get full rights, and finally the manager's
   /// calculation. Any exception is logged and deny-all is returned.
   /// </summary>
   private Right CalculateRight()
   {
      try {
         if(Manager.IsAdministrationSession) {
            return new Right(true, true);
         }
         var rightObj = ObjectManager.RightCalculator?.CalculateRight(this);
         if (rightObj != null) return rightObj.Value;
         if ( IsTransient || Manager.IsAdministrationSession ) {
            return new Right(true, true);
         }
         return Manager.CalculateRightObject(this);
      }
      catch(Exception e) {
         Logger.Current.Error(e);
      }
      return new Right(false, false);
   }

   /// <summary>
   /// Invalid objects have no rights and transient objects have all rights. Otherwise the right is
   /// taken from _rightStorage, which receives CalculateRight as the function that produces it. The
   /// setter stores a right directly into that storage.
   /// </summary>
   public Right Right
   {
      get
      {
         if (!IsValid) {
            return new Right(false, false);
         }
         if (IsTransient) {
            return new Right(true, true);
         }
         return _rightStorage.GetRight(CalculateRight);
      }
      set => _rightStorage.SetRight(value);
   }

   /// <summary>
   /// Reads slots with updateAccessTime false, so a reset does not extend the cache lifetime of
   /// soft-referenced members. Empty slots are skipped.
   /// </summary>
   private void ResetMembersRight()
   {
      lock (_members) {
         foreach (var member in _members.Values
                      .Select(value => GetCoreObjectMember(value, false))) {
            member?.NeedCalculateRight();
         }
      }
   }

   /// <summary>
   /// Clears the object's right and then flags every existing member for recalculation, so both
   /// levels stay consistent.
   /// </summary>
   public void ResetRight()
   {
      _rightStorage.ResetRight();
      ResetMembersRight();
   }

   /// <summary>
   /// While the object is still being created, the member is flagged for recalculation right after
   /// the right is read, so a right computed during creation is not kept.
   /// </summary>
   private Right GetMemberRight(ICoreObjectMember coreObjectMember)
   {
      lock (_members) {
         Right right = coreObjectMember.GetRight(Manager.CalculateRightMemberDelegate, this);
         if (IsCreating) {
            coreObjectMember.NeedCalculateRight();
         }

         return right;
      }
   }

   public Right GetMemberRight(IRunTimeClassifierMember member)
   {
      lock (_members) {
         var memberCopy = GetMember(member);
         return GetMemberRight(memberCopy);
      }
   }

   /// <summary>
   /// Transient objects and administration sessions always read. An Auto member right defers to the
   /// object's right; for example, an Auto member on a read-only object is readable but not
   /// writable.
   /// </summary>
   internal bool GetMemberAccessRead(ICoreObjectMember member)
   {
      if (IsTransient || Manager.IsAdministrationSession) {
         return true;
      }
      var memberRight = GetMemberRight(member);
      return memberRight.IsAuto ? Right.IsRead : memberRight.IsRead;
   }

   public bool GetMemberAccessRead(IRunTimeClassifierMember member)
   {
      if (IsTransient || Manager.IsAdministrationSession) {
         return true;
      }
      var memberRight = GetMemberRight(member);
      return memberRight.IsAuto ? Right.IsRead : memberRight.IsRead;
   }

   /// <summary>
   /// Same rule as GetMemberAccessRead, applied to write rights.
   /// </summary>
   public bool GetMemberAccessWrite(IRunTimeClassifierMember member)
   {
      if (IsTransient || Manager.IsAdministrationSession) {
         return true;
      }
      var memberRight = GetMemberRight(member);
      return memberRight.IsAuto ? Right.IsWrite : memberRight.IsWrite;
   }
   #endregion Right

   #region IStateOwnership

   public ObjectState State => _stateStorage.State;
      
   public CoreObjectStorageType StorageType => _stateStorage.StorageType;

   public bool IsValid => _stateStorage.IsValid;

   public bool CalculatedRights => _rightStorage.CalculatedRights;

   public void SetObjectState(ObjectState state)
   {
      _stateStorage.SetState(state);
   }

   public bool IsCreating => _stateStorage.IsCreating;

   public bool IsCreated => _stateStorage.IsCreated;

   public bool IsLoading => _stateStorage.IsLoading;

   public bool IsCurrent => _stateStorage.IsCurrent;

   public bool IsDeleting => _stateStorage.IsDeleting;

   public bool IsDeleted => _stateStorage.IsDeleted;

   public bool IsModified => _stateStorage.IsModified;

   public bool IsDisconnecting => _stateStorage.IsDisconnecting;

   public bool IsDisconnected => _stateStorage.IsDisconnected;

   public bool IsLoaded => _stateStorage.IsLoaded;

   /// <summary>
   /// Both conditions are required: the class must be persistent and the object's storage type must
   /// report persistent.
   /// </summary>
   public bool IsPersistent => TypeInfo.IsPersistent && _stateStorage.IsPersistent;

   public bool IsTransient => _stateStorage.IsTransient;

   public bool IsPermanent => _stateStorage.IsPermanent;

   public bool InDeletedState => _stateStorage.InDeletedState;

   /// <summary>
   /// The state setters return whether StateStorage accepted the transition; a refused transition
   /// leaves the state unchanged.
   /// </summary>
   public bool SetCreating()
   {
      return _stateStorage.TryChangeState(ObjectState.Creating);
   }

   public bool SetCreated()
   {
      return _stateStorage.TryChangeState(ObjectState.Created);
   }

   public bool SetCurrent()
   {
      return _stateStorage.TryChangeState(ObjectState.Current);
   }

   public bool SetModified()
   {
      return _stateStorage.TryChangeState(ObjectState.Modified);
   }

   public void SetDeleting()
   {
      _stateStorage.SetDeleting();
   }

   /// <summary>
   /// The deleting flag is cleared only after the transition to Deleted succeeds.
   /// </summary>
   public bool SetDeleted()
   {
      if (!_stateStorage.TryChangeState(ObjectState.Deleted)) {
         return false;
      }
      _stateStorage.ResetDeleting();
      return true;
   }

   public bool SetDisconnected()
   {
      return _stateStorage.TryChangeState(ObjectState.Disconnected);
   }

   /// <summary>
   /// Loading from storage is possible only while the object is loading, current or modified, or
   /// when it has permanent storage. New and deleted objects therefore read cached or default
   /// values.
   /// </summary>
   public bool CanFetch()
   {
      return IsLoading || IsCurrent || IsModified || IsPermanent;
   }

   public void SetLoaded()
   {
      _stateStorage.IsLoaded = true;
   }
   
   private StateStorage _stateStorage;
   private RightStorage _rightStorage;
   
   /// <summary>
   /// Returns at once for an already persistent object; this is also where the includeByRoles
   /// recursion stops. The change is recorded as a modification and tracked.
   /// </summary>
   public void MakePersistent(bool includeByRoles = false)
   {
      if (IsPersistent) {
         return;
      }
      if (_stateStorage.CanChangeStorageType(CoreObjectStorageType.Persistent)) {
         _stateStorage.SetStorageType(CoreObjectStorageType.Persistent);
         this.SetModified();
         this.TrackChangeObject(State);

         // Each collection that holds this object has its entry built with flag true replaced by
         // one built with flag false. For a many-to-many end, the matching association-class item
         // is updated instead of this object's entry.
         foreach (IManyEndMember collection in Manager.Repository.GetObjectCollections(TypeInfo, ObjectId)) {
            switch (collection) {
               case ManyToManyEndMember manyToManyAssociationMember: {
                  if (manyToManyAssociationMember.AssociationClassManyEndMember.InternalItems is IAssociationClassCollection associationItems && associationItems.TryGetValue(Identifier, out ICoreObject item)) {
                     manyToManyAssociationMember.AssociationClassManyEndMember.InternalItems
                        .Replace(new CoreObjectIdentifierEx(item.Identifier, true), new CoreObjectIdentifierEx(item.Identifier, false));
                  }
                  break;
               }
               default:
                  collection.InternalItems.Replace(new CoreObjectIdentifierEx(Identifier, true), new CoreObjectIdentifierEx(Identifier, false));
                  break;
            }
         }

         if (!includeByRoles) {
            return;
         }
         // With includeByRoles, persistence spreads only through composite roles and roles with an
         // association class. Both collection and single-valued ends are followed recursively.
         foreach (var roleInfo in TypeInfo.AllRoles) {
            if ( !roleInfo.IsComposite && roleInfo.AssociationClassInfo == null ) {
               continue;
            }
            if (roleInfo.IsMultiple) {
               foreach (var memberObject in GetManyEndValue(roleInfo)!.GetObjects()) {
                  memberObject.MakePersistent(true);
               }
            } else {
               GetValueByRole(roleInfo, true, DataObjectLoadType.Normal, false)?.MakePersistent(true);
            }
         }
      } else {
         throw new CoreException(ErrorStrings.InvalidChangeStorageType);
      }
   }

   /// <summary>
   /// No-op for already transient objects and for classes that are not persistent. Unlike
   /// MakePersistent, it changes only the storage type, without touching state or collections.
   /// </summary>
   public void MakeTransient()
   {
      if (_stateStorage.IsTransient) {
         return;
      }
      if (!TypeInfo.IsPersistent) {
         return;
      }
      if (!_stateStorage.CanChangeStorageType(CoreObjectStorageType.Transient)) {
         throw new CoreException(ErrorStrings.InvalidChangeStorageType);
      }
      _stateStorage.SetStorageType(CoreObjectStorageType.Transient);
   }

   /// <summary>
   /// Throws CoreException when the storage refuses the change to Permanent.
   /// </summary>
   public void SetPermanent()
   {
      if (_stateStorage.IsPermanent) {
         return;
      }
      if (!_stateStorage.SetStorageType(CoreObjectStorageType.Permanent)) {
         throw new CoreException(ErrorStrings.InvalidChangeStorageType);
      }
   }
   
   #endregion IStateOwnership
      
   /// <summary>
   /// The key's Index addresses a member of TypeInfo. The lookup does not create the member.
   /// </summary>
   public bool TryGetMember(DataObjectMemberKey memberKey, out ICoreObjectMember? member)
   {
      IRunTimeClassifierMember classifierMember = TypeInfo[memberKey.Index];
      return TryGetMember(classifierMember, out member);
   }

   public ICoreObjectMember GetMember(DataObjectMemberKey memberKey)
   {
      IRunTimeClassifierMember classifierMember = TypeInfo[memberKey.Index];
      return GetMember(classifierMember);
   }

   /// <summary>
   /// Creates the member on demand, choosing by kind: an attribute, a single role or a collection
   /// role. Any other member kind throws ArgumentException.
   /// </summary>
   public ICoreObjectMember GetMember(IRunTimeClassifierMember runTimeClassifierMember)
   {
      IRunTimeClassifierMember validMember = GetValidRunTimeClassifierMember(runTimeClassifierMember);
      switch(validMember) {
         case IRunTimeAttribute attr:
            return EnsureAttributeMember(attr);
         case IRunTimeRole { IsMultiple: false } roleInfo:
            return EnsureOneEndMember(roleInfo);
         case IRunTimeRole { IsMultiple: true } roleInfo:
            return EnsureManyEndMember(roleInfo);
      }
      throw new ArgumentException("runTimeClassifierMember");
   }

   /// <summary>
   /// Runs the manager's CompleteCreator hook, if one is set.
   /// </summary>
   public void NotifyCompleteCreateEvent()
   {
      CompleteCreate();
   }

   #region IPublisher
   /// <summary>
   /// Always reports that events can be emitted; assigned values are ignored.
   /// </summary>
   public bool CanEmit
   {
      get { return true; }
      set { }
   }

   public IEnumerable<ISubscriber>? Subscribers { get; set; }

   #endregion IPublisher
   #region Emit Event
   /// <summary>
   /// An event is emitted only when the state actually changed.
   /// </summary>
   public void NotifyChangedStateEvent(ObjectState oldState, ObjectState newState)
   {
      if (oldState != newState) {
         EmitEvent(new StateChangedEvent(oldState, newState));
      }
   }

   /// <summary>
   /// Nothing happens when the right values are equal. Otherwise the collections that contain this
   /// object are notified first, and then subscribers.
   /// </summary>
   void IAccessControlObject.NotifyRightChangedEvent(Right oldRight, Right newRight)
   {
      if (Equals(oldRight.Value, newRight.Value)) {
         return;
      }
      NotifyRightChangedEventDirect(new RightChangedEvent(oldRight, newRight));
   }

   void IAccessControlObject.NotifySourceLinkRightChangedEvent()
   {
      NotifyRightChangedEventDirect(new SourceLinkRightChangedEvent());
   }

   /// <summary>
   /// Collections that contain this object are told before the event reaches this object's
   /// subscribers.
   /// </summary>
   private void NotifyRightChangedEventDirect(RightChangedEvent rightChangedEvent)
   {
      foreach (var member in Manager.Repository.GetObjectCollections(TypeInfo, ObjectId)) {
         member.ItemsOnItemRightChanged();
      }
      EmitEvent(rightChangedEvent);
   }

   /// <summary>
   /// Unlike the explicit interface version, this emits only to this object's subscribers and does
   /// not notify the collections.
   /// </summary>
   public void NotifySourceLinkRightChangedEventSimple()
   {
      EmitEvent(new SourceLinkRightChangedEvent());
   }

   private void UnSubscribeAllSubscribers()
   {
      SubscriptionsManager?.RemovePublisher(this);
   }

   /// <summary>
   /// CancelNotifications suppresses delivery only. A disconnect event still removes this
   /// publisher's subscriptions, after subscribers have been notified when delivery is on.
   /// </summary>
   public void EmitEvent(Event anEvent)
   {
      if (CancelNotifications == false) {
         SubscriptionsManager?.EmitEvent(this, anEvent);
      }
      if (anEvent is StateChangedEvent { NewState: ObjectState.Disconnected }) {
         UnSubscribeAllSubscribers();
      }
   }

   #endregion Emit Event
   #region ISubscribable

   /// <summary>
   /// Taken from the object manager. Callers in this class use ?., so a missing manager means no
   /// delivery and no error.
   /// </summary>
   public ISubscriptionsManager SubscriptionsManager => ObjectManager.SubscriptionsManager;
   
   #endregion ISubscribable
}
