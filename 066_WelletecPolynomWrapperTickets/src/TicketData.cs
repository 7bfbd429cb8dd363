/*
 * Wraps one engine object of the runtime class resolved for TicketData and exposes its members as
 * typed C# properties. Each static descriptor property resolves the runtime class again and picks
 * a member from AllMembers by a fixed position, so positions 0 to 38 must match the member order
 * the runtime model reports. Instance properties pass those descriptors to the inherited
 * GetMemberValue and SetMemberValue and cast the returned object to the declared type. Some roles
 * link to partner objects through an intermediate object. For these, Ensure, Get and Remove
 * methods reach the intermediate object by role and partner, and Remove deletes it with
 * PrivateDelete.
 */
namespace Welletec.Polynom.Wrapper.Tickets
{
    using Welletec.Polynom.Engine.Core.Entity;
    using Welletec.Polynom.Engine.Core.Entity.Object;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Wrapper.Common;
    using Welletec.Polynom.Wrapper.Notifications;
    using Welletec.Polynom.Wrapper.Properties;
    using Welletec.Polynom.Wrapper.Security;

    /// <summary>
    /// Класс данных заявки
    /// </summary>
    /// <seealso cref="CoreObject" />
    /// <seealso cref="ITicketData" />
    public class TicketData : CoreObject, ITicketData
    {
        /// <summary>
        /// Forwards every argument unchanged to CoreObject. Without explicit values the instance is
        /// treated as persistent and existing, so callers needing another storage type or state
        /// must pass them. Being protected, it can only be called from this class or a derived one.
        /// </summary>
        protected TicketData(
            ICoreObjectManager objectManager,
            Engine.Runtimemodel.Interfaces.IRunTimeClass cls,
            Engine.Common.Identificable.CoreObjectIdentifier identifier,
            CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
            Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Existing
        ) : base(objectManager, cls, identifier, storageType, state)
        {
        }

        /// <summary>
        /// Удаление объекта.
        /// </summary>
        public void Delete()
        {
            // Exposes the inherited PrivateDelete publicly. The Remove methods below use the same
            // call on intermediate role objects.
            this.PrivateDelete();
        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
        {
            // Looks up the classifier by typeof(TicketData) on every call. The explicit cast
            // throws InvalidCastException if the factory returns an object that is not an
            // IRunTimeClass. Every static descriptor below calls this, so each descriptor access
            // repeats the lookup.
            return (Engine.Runtimemodel.Interfaces.IRunTimeClass)Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TicketData));
        }

        #region Свойства

        /// <summary>
        /// Each descriptor maps a position in AllMembers to a named member: attributes are cast to
        /// IRunTimeAttribute and roles to IRunTimeRole. If the model's member order changes, a
        /// descriptor silently points at another member of the same kind, or throws
        /// InvalidCastException when the kinds differ.
        /// </summary>
        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDescription
        {
            get
            {
                // The index alone selects the member; the property name plays no part in the
                // lookup.
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[0];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeName
        {
            get
            {
                // Position 1 is read by the Name instance property.
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[1];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleMessages
        {
            get
            {
                // Position 2 is the first role. Attributes and roles are interleaved by position,
                // so each cast must match the kind found at that index.
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[2];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFiles
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[3];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropDef
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[4];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleDirectPropValueData
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[5];
            }

        }

        /// <summary>
        /// Positions 6 and 7 are attributes again, following the run of roles at positions 2 to 5.
        /// </summary>
        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeId
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[6];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeHash
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[7];
            }

        }

        /// <summary>
        /// Positions 8 to 19 are all roles.
        /// </summary>
        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRealizedContract
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[8];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractRealizationData
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[9];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleCompatibilityConditions
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[10];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractPropertySource
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[11];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractPropValueData
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[12];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropertyQualifier
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[13];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropertyImplementationData
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[14];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleDirectFormulaSource
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[15];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleOwnerFormulaData
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[16];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RolePersistentSubscribers
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[17];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RolePersistentSubscriptionData
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[18];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleToastMessages
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[19];
            }

        }

        /// <summary>
        /// Positions 20 to 32 are all attributes. The typed instance properties use them for
        /// number, dates, status, priority, nature and locations.
        /// </summary>
        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeNumber
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[20];
            }

        }

        /// <summary>
        /// Separate from AttributeNumber at position 20. The instance property reads this one as an
        /// int, while AttributeNumber_H2 at position 22 is read as a Guid.
        /// </summary>
        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeNumber_H1
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[21];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeNumber_H2
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[22];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDateOfCreation
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[23];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeStatus
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[24];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributePriority
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[25];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDateOfStart
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[26];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributePlannedDateOfCompletion
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[27];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDateOfCompletion
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[28];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeStructureItemLocation
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[29];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeNature
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[30];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeObjectLocation
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[31];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeNumberUniquenessSupport
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[32];
            }

        }

        /// <summary>
        /// Positions 33 to 38 are the last roles. AllMembers must hold at least 39 entries, or the
        /// getters for the higher positions fail on the index.
        /// </summary>
        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTicketsManager
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[33];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleCreator
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[34];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleBusinessProcess
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[35];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRecord
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[36];
            }

        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTicketUserOptions
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[37];
            }

        }

        /// <summary>
        /// Position 38 is the highest index in the table.
        /// </summary>
        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTicketUnreadStatusTokenData
        {
            get
            {
                return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[38];
            }

        }

        #endregion

        #region Взаимодействие с данными класса через свойства.

        /// <summary>
        /// The getter unboxes the stored object straight to DateTime. A null value throws
        /// NullReferenceException, and a boxed value of another type throws InvalidCastException.
        /// The member must hold a DateTime before this is read.
        /// </summary>
        public System.DateTime DateOfCompletion
        {
            get
            {
                return (System.DateTime)this.GetMemberValue(AttributeDateOfCompletion);
            }
            set
            {
                this.SetMemberValue(AttributeDateOfCompletion, value);
            }
        }

        /// <summary>
        /// Uses the same unboxing rule as DateOfCompletion, through AttributeDateOfCreation at
        /// position 23.
        /// </summary>
        public System.DateTime DateOfCreation
        {
            get
            {
                return (System.DateTime)this.GetMemberValue(AttributeDateOfCreation);
            }
            set
            {
                this.SetMemberValue(AttributeDateOfCreation, value);
            }
        }

        /// <summary>
        /// Reads position 26; the DateTime unboxing rule above applies.
        /// </summary>
        public System.DateTime DateOfStart
        {
            get
            {
                return (System.DateTime)this.GetMemberValue(AttributeDateOfStart);
            }
            set
            {
                this.SetMemberValue(AttributeDateOfStart, value);
            }
        }

        /// <summary>
        /// The engine stores this value as an int, and it is exposed as TicketNature by converting
        /// through uint in both directions.
        /// </summary>
        public TicketNature Nature
        {
            get
            {
                // Unboxing to int needs an exact boxed int; a boxed uint or long throws
                // InvalidCastException. The value is then converted to uint and to the enum. A
                // stored 2 yields the enum value numbered 2. In the default unchecked context, a
                // stored -1 becomes 4294967295 before the enum cast.
                return (TicketNature)(uint)(int)this.GetMemberValue(AttributeNature);
            }
            set
            {
                // Reverses the read path (enum, then uint, then int), so the engine always
                // receives an int. A value written as 3 reads back as 3.
                this.SetMemberValue(AttributeNature, (int)(uint)value);
            }
        }

        /// <summary>
        /// Reference cast, so a null stored value comes back as null, unlike the value-type
        /// properties.
        /// </summary>
        public string Number
        {
            get
            {
                return (string)this.GetMemberValue(AttributeNumber);
            }
            set
            {
                this.SetMemberValue(AttributeNumber, value);
            }
        }

        /// <summary>
        /// Unboxed as int, so a null or differently typed stored value throws on read.
        /// </summary>
        public int Number_H1
        {
            get
            {
                return (int)this.GetMemberValue(AttributeNumber_H1);
            }
            set
            {
                this.SetMemberValue(AttributeNumber_H1, value);
            }
        }

        /// <summary>
        /// Unboxed as Guid; the same null and type rule applies as for the other value-type
        /// properties.
        /// </summary>
        public System.Guid Number_H2
        {
            get
            {
                return (System.Guid)this.GetMemberValue(AttributeNumber_H2);
            }
            set
            {
                this.SetMemberValue(AttributeNumber_H2, value);
            }
        }

        /// <summary>
        /// Read as an int from position 32. No range check is made here; any int is passed to
        /// SetMemberValue.
        /// </summary>
        public int NumberUniquenessSupport
        {
            get
            {
                return (int)this.GetMemberValue(AttributeNumberUniquenessSupport);
            }
            set
            {
                this.SetMemberValue(AttributeNumberUniquenessSupport, value);
            }
        }

        /// <summary>
        /// String reference cast; null passes through on read.
        /// </summary>
        public string ObjectLocation
        {
            get
            {
                return (string)this.GetMemberValue(AttributeObjectLocation);
            }
            set
            {
                this.SetMemberValue(AttributeObjectLocation, value);
            }
        }

        /// <summary>
        /// DateTime from position 27. The setter does not compare it with DateOfStart or
        /// DateOfCreation; any value is passed on.
        /// </summary>
        public System.DateTime PlannedDateOfCompletion
        {
            get
            {
                return (System.DateTime)this.GetMemberValue(AttributePlannedDateOfCompletion);
            }
            set
            {
                this.SetMemberValue(AttributePlannedDateOfCompletion, value);
            }
        }

        /// <summary>
        /// Uses the same int, uint, enum round trip as Nature, on position 25.
        /// </summary>
        public TicketPriority Priority
        {
            get
            {
                return (TicketPriority)(uint)(int)this.GetMemberValue(AttributePriority);
            }
            set
            {
                this.SetMemberValue(AttributePriority, (int)(uint)value);
            }
        }

        /// <summary>
        /// Uses the same conversion as Nature and Priority, on position 24. This setter checks no
        /// transition between statuses.
        /// </summary>
        public TicketStatus Status
        {
            get
            {
                return (TicketStatus)(uint)(int)this.GetMemberValue(AttributeStatus);
            }
            set
            {
                this.SetMemberValue(AttributeStatus, (int)(uint)value);
            }
        }

        /// <summary>
        /// String from position 29; null passes through the reference cast.
        /// </summary>
        public string StructureItemLocation
        {
            get
            {
                return (string)this.GetMemberValue(AttributeStructureItemLocation);
            }
            set
            {
                this.SetMemberValue(AttributeStructureItemLocation, value);
            }
        }

        /// <summary>
        /// Reads position 0 with a string cast, so null is allowed on read.
        /// </summary>
        public string Description
        {
            get
            {
                return (string)this.GetMemberValue(AttributeDescription);
            }
            set
            {
                this.SetMemberValue(AttributeDescription, value);
            }
        }

        /// <summary>
        /// Reads position 1 with a string cast.
        /// </summary>
        public string Name
        {
            get
            {
                return (string)this.GetMemberValue(AttributeName);
            }
            set
            {
                this.SetMemberValue(AttributeName, value);
            }
        }

        /// <summary>
        /// Reads position 7 as an int by unboxing, so it throws if the stored value is null.
        /// </summary>
        public int Hash
        {
            get
            {
                return (int)this.GetMemberValue(AttributeHash);
            }
            set
            {
                this.SetMemberValue(AttributeHash, value);
            }
        }

        /// <summary>
        /// Reads position 6 as a Guid by unboxing. The setter writes through SetMemberValue with no
        /// check here.
        /// </summary>
        public System.Guid Id
        {
            get
            {
                return (System.Guid)this.GetMemberValue(AttributeId);
            }
            set
            {
                this.SetMemberValue(AttributeId, value);
            }
        }

        /// <summary>
        /// Single-valued role. The reference cast returns null as null, and the setter hands the
        /// object to SetMemberValue under RoleBusinessProcess.
        /// </summary>
        public IBusinessProcessData BusinessProcess
        {
            get
            {
                return (IBusinessProcessData)this.GetMemberValue(RoleBusinessProcess);
            }
            set
            {
                this.SetMemberValue(RoleBusinessProcess, value);
            }
        }

        /// <summary>
        /// Collection roles have only a getter. Membership changes go through the returned
        /// collection or, for linked roles, through the Ensure and Remove methods.
        /// </summary>
        public ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData> CompatibilityConditions
        {
            get
            {
                return (ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData>)this.GetMemberValue(RoleCompatibilityConditions);
            }
        }

        /// <summary>
        /// Lists partner objects of this role. The matching intermediate objects are listed by
        /// ContractPropValueData at position 12.
        /// </summary>
        public ICoreObjectWrapperCollection<IContractPropertySourceData> ContractPropertySource
        {
            get
            {
                return (ICoreObjectWrapperCollection<IContractPropertySourceData>)this.GetMemberValue(RoleContractPropertySource);
            }
        }

        /// <summary>
        /// Calls EnsureByRole with the partner and casts the result to IContractPropValueData. The
        /// Get and Remove methods for this role use the same intermediate type.
        /// </summary>
        public IContractPropValueData EnsureRoleContractPropertySource(IContractPropertySourceData obj)
        {
            return (IContractPropValueData)this.EnsureByRole(RoleContractPropertySource, obj);
        }

        /// <summary>
        /// Looks up the intermediate object for this partner. A null result stays null through the
        /// reference cast.
        /// </summary>
        public IContractPropValueData GetRoleContractPropertySource(IContractPropertySourceData obj)
        {
            return (IContractPropValueData)this.GetByRole(RoleContractPropertySource, obj);
        }

        /// <summary>
        /// Вернуть true, если объект был в роли, иначе false.
        /// </summary>
        public bool RemoveRoleContractPropertySource(IContractPropertySourceData obj)
        {
            // Fetches the intermediate object first, so that an absent link can be reported as
            // false instead of deleted.
            var roleObject = (IContractPropValueData)this.GetByRole(RoleContractPropertySource, obj);
            // Null means this partner has no link under the role, so nothing is deleted.
            if (roleObject == null)
            {
                return false;
            }

            // Deletes only the intermediate object; this call leaves the partner obj itself in
            // place.
            roleObject.PrivateDelete();
            return true;
        }

        /// <summary>
        /// Lists intermediate objects at position 12. This is the type returned by the
        /// RoleContractPropertySource methods.
        /// </summary>
        public ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValueData
        {
            get
            {
                return (ICoreObjectWrapperCollection<IContractPropValueData>)this.GetMemberValue(RoleContractPropValueData);
            }
        }

        /// <summary>
        /// Lists intermediate objects of the type returned for RoleRealizedContract partners.
        /// </summary>
        public ICoreObjectWrapperCollection<IContractRealizationData> ContractRealizationData
        {
            get
            {
                return (ICoreObjectWrapperCollection<IContractRealizationData>)this.GetMemberValue(RoleContractRealizationData);
            }
        }

        /// <summary>
        /// Single-valued role at position 34; the reference cast returns null as null.
        /// </summary>
        public IUserData Creator
        {
            get
            {
                return (IUserData)this.GetMemberValue(RoleCreator);
            }
            set
            {
                this.SetMemberValue(RoleCreator, value);
            }
        }

        /// <summary>
        /// Shares the element type IContractPropertySourceData with ContractPropertySource, but
        /// reads RoleDirectFormulaSource at position 15. The two are different roles.
        /// </summary>
        public ICoreObjectWrapperCollection<IContractPropertySourceData> DirectFormulaSource
        {
            get
            {
                return (ICoreObjectWrapperCollection<IContractPropertySourceData>)this.GetMemberValue(RoleDirectFormulaSource);
            }
        }

        /// <summary>
        /// The intermediate type here is IOwnerFormulaData, matching the OwnerFormulaData list at
        /// position 16.
        /// </summary>
        public IOwnerFormulaData EnsureRoleDirectFormulaSource(IContractPropertySourceData obj)
        {
            return (IOwnerFormulaData)this.EnsureByRole(RoleDirectFormulaSource, obj);
        }

        /// <summary>
        /// Returns null when this partner has no link under RoleDirectFormulaSource.
        /// </summary>
        public IOwnerFormulaData GetRoleDirectFormulaSource(IContractPropertySourceData obj)
        {
            return (IOwnerFormulaData)this.GetByRole(RoleDirectFormulaSource, obj);
        }

        /// <summary>
        /// Вернуть true, если объект был в роли, иначе false.
        /// </summary>
        public bool RemoveRoleDirectFormulaSource(IContractPropertySourceData obj)
        {
            // Uses the same lookup-then-delete pattern as RemoveRoleContractPropertySource, typed
            // with IOwnerFormulaData.
            var roleObject = (IOwnerFormulaData)this.GetByRole(RoleDirectFormulaSource, obj);
            if (roleObject == null)
            {
                return false;
            }

            // Only the IOwnerFormulaData link is deleted.
            roleObject.PrivateDelete();
            return true;
        }

        /// <summary>
        /// Lists the IDirectPropValueData intermediates, the type returned by the RolePropDef
        /// methods.
        /// </summary>
        public ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValueData
        {
            get
            {
                return (ICoreObjectWrapperCollection<IDirectPropValueData>)this.GetMemberValue(RoleDirectPropValueData);
            }
        }

        /// <summary>
        /// Files role at position 3; changes go through the returned collection.
        /// </summary>
        public ICoreObjectWrapperCollection<IFileData> Files
        {
            get
            {
                return (ICoreObjectWrapperCollection<IFileData>)this.GetMemberValue(RoleFiles);
            }
        }

        /// <summary>
        /// Messages role at position 2, the first role in the table.
        /// </summary>
        public ICoreObjectWrapperCollection<ITicketMessageData> Messages
        {
            get
            {
                return (ICoreObjectWrapperCollection<ITicketMessageData>)this.GetMemberValue(RoleMessages);
            }
        }

        /// <summary>
        /// Lists the IOwnerFormulaData intermediates used by the RoleDirectFormulaSource methods.
        /// </summary>
        public ICoreObjectWrapperCollection<IOwnerFormulaData> OwnerFormulaData
        {
            get
            {
                return (ICoreObjectWrapperCollection<IOwnerFormulaData>)this.GetMemberValue(RoleOwnerFormulaData);
            }
        }

        /// <summary>
        /// Lists partner subscribers. Their intermediates are of type IPersistentSubscriptionData
        /// and are listed by PersistentSubscriptionData.
        /// </summary>
        public ICoreObjectWrapperCollection<IPersistentSubscriberData> PersistentSubscribers
        {
            get
            {
                return (ICoreObjectWrapperCollection<IPersistentSubscriberData>)this.GetMemberValue(RolePersistentSubscribers);
            }
        }

        /// <summary>
        /// Calls EnsureByRole for this subscriber and casts the result to
        /// IPersistentSubscriptionData.
        /// </summary>
        public IPersistentSubscriptionData EnsureRolePersistentSubscribers(IPersistentSubscriberData obj)
        {
            return (IPersistentSubscriptionData)this.EnsureByRole(RolePersistentSubscribers, obj);
        }

        /// <summary>
        /// Returns null if the subscriber has no intermediate object under this role.
        /// </summary>
        public IPersistentSubscriptionData GetRolePersistentSubscribers(IPersistentSubscriberData obj)
        {
            return (IPersistentSubscriptionData)this.GetByRole(RolePersistentSubscribers, obj);
        }

        /// <summary>
        /// Вернуть true, если объект был в роли, иначе false.
        /// </summary>
        public bool RemoveRolePersistentSubscribers(IPersistentSubscriberData obj)
        {
            // A false return below means no intermediate object was found for obj.
            var roleObject = (IPersistentSubscriptionData)this.GetByRole(RolePersistentSubscribers, obj);
            if (roleObject == null)
            {
                return false;
            }

            // Deletes the subscription link, not the subscriber.
            roleObject.PrivateDelete();
            return true;
        }

        /// <summary>
        /// Position 18; holds the intermediate type returned by the subscriber methods above.
        /// </summary>
        public ICoreObjectWrapperCollection<IPersistentSubscriptionData> PersistentSubscriptionData
        {
            get
            {
                return (ICoreObjectWrapperCollection<IPersistentSubscriptionData>)this.GetMemberValue(RolePersistentSubscriptionData);
            }
        }

        /// <summary>
        /// Lists partners of type IPropertyDefinitionData. Their intermediates are
        /// IDirectPropValueData objects, listed by DirectPropValueData.
        /// </summary>
        public ICoreObjectWrapperCollection<IPropertyDefinitionData> PropDef
        {
            get
            {
                return (ICoreObjectWrapperCollection<IPropertyDefinitionData>)this.GetMemberValue(RolePropDef);
            }
        }

        /// <summary>
        /// Calls EnsureByRole on RolePropDef; the result is cast to the same type the Get method
        /// returns.
        /// </summary>
        public IDirectPropValueData EnsureRolePropDef(IPropertyDefinitionData obj)
        {
            return (IDirectPropValueData)this.EnsureByRole(RolePropDef, obj);
        }

        /// <summary>
        /// Returns null when the definition has no link under RolePropDef.
        /// </summary>
        public IDirectPropValueData GetRolePropDef(IPropertyDefinitionData obj)
        {
            return (IDirectPropValueData)this.GetByRole(RolePropDef, obj);
        }

        /// <summary>
        /// Вернуть true, если объект был в роли, иначе false.
        /// </summary>
        public bool RemoveRolePropDef(IPropertyDefinitionData obj)
        {
            // Same pattern: look up the link first and report false when there is none.
            var roleObject = (IDirectPropValueData)this.GetByRole(RolePropDef, obj);
            if (roleObject == null)
            {
                return false;
            }

            // Deletes the IDirectPropValueData link, leaving the definition object in place.
            roleObject.PrivateDelete();
            return true;
        }

        /// <summary>
        /// Lists the IPropertyImplementationData intermediates created for RolePropertyQualifier
        /// partners.
        /// </summary>
        public ICoreObjectWrapperCollection<IPropertyImplementationData> PropertyImplementationData
        {
            get
            {
                return (ICoreObjectWrapperCollection<IPropertyImplementationData>)this.GetMemberValue(RolePropertyImplementationData);
            }
        }

        /// <summary>
        /// Lists partners of type IPropertyQualifierData, read from position 13.
        /// </summary>
        public ICoreObjectWrapperCollection<IPropertyQualifierData> PropertyQualifier
        {
            get
            {
                return (ICoreObjectWrapperCollection<IPropertyQualifierData>)this.GetMemberValue(RolePropertyQualifier);
            }
        }

        /// <summary>
        /// Calls EnsureByRole and casts the result to IPropertyImplementationData.
        /// </summary>
        public IPropertyImplementationData EnsureRolePropertyQualifier(IPropertyQualifierData obj)
        {
            return (IPropertyImplementationData)this.EnsureByRole(RolePropertyQualifier, obj);
        }

        /// <summary>
        /// Returns null when the qualifier has no link under this role.
        /// </summary>
        public IPropertyImplementationData GetRolePropertyQualifier(IPropertyQualifierData obj)
        {
            return (IPropertyImplementationData)this.GetByRole(RolePropertyQualifier, obj);
        }

        /// <summary>
        /// Вернуть true, если объект был в роли, иначе false.
        /// </summary>
        public bool RemoveRolePropertyQualifier(IPropertyQualifierData obj)
        {
            // Looks up the intermediate object before deciding whether there is anything to
            // delete.
            var roleObject = (IPropertyImplementationData)this.GetByRole(RolePropertyQualifier, obj);
            if (roleObject == null)
            {
                return false;
            }

            // Deletes only the IPropertyImplementationData link.
            roleObject.PrivateDelete();
            return true;
        }

        /// <summary>
        /// Lists partners of type IContractData, read from position 8.
        /// </summary>
        public ICoreObjectWrapperCollection<IContractData> RealizedContract
        {
            get
            {
                return (ICoreObjectWrapperCollection<IContractData>)this.GetMemberValue(RoleRealizedContract);
            }
        }

        /// <summary>
        /// Calls EnsureByRole and casts the result to IContractRealizationData, the element type of
        /// ContractRealizationData.
        /// </summary>
        public IContractRealizationData EnsureRoleRealizedContract(IContractData obj)
        {
            return (IContractRealizationData)this.EnsureByRole(RoleRealizedContract, obj);
        }

        /// <summary>
        /// Returns null when the contract has no link under RoleRealizedContract.
        /// </summary>
        public IContractRealizationData GetRoleRealizedContract(IContractData obj)
        {
            return (IContractRealizationData)this.GetByRole(RoleRealizedContract, obj);
        }

        /// <summary>
        /// Вернуть true, если объект был в роли, иначе false.
        /// </summary>
        public bool RemoveRoleRealizedContract(IContractData obj)
        {
            // Uses the same lookup-then-delete pattern, typed with IContractRealizationData.
            var roleObject = (IContractRealizationData)this.GetByRole(RoleRealizedContract, obj);
            if (roleObject == null)
            {
                return false;
            }

            // Deletes the realization link; the contract object is not deleted by this call.
            roleObject.PrivateDelete();
            return true;
        }

        /// <summary>
        /// Single-valued role at position 36, with a reference cast on read.
        /// </summary>
        public ITicketsLogRecordData Record
        {
            get
            {
                return (ITicketsLogRecordData)this.GetMemberValue(RoleRecord);
            }
            set
            {
                this.SetMemberValue(RoleRecord, value);
            }
        }

        /// <summary>
        /// Single-valued role at position 33, with a reference cast on read.
        /// </summary>
        public ITicketsManagerData TicketsManager
        {
            get
            {
                return (ITicketsManagerData)this.GetMemberValue(RoleTicketsManager);
            }
            set
            {
                this.SetMemberValue(RoleTicketsManager, value);
            }
        }

        /// <summary>
        /// Lists ITicketUnreadStatusTokenData, the intermediate type returned for
        /// RoleTicketUserOptions partners.
        /// </summary>
        public ICoreObjectWrapperCollection<ITicketUnreadStatusTokenData> TicketUnreadStatusTokenData
        {
            get
            {
                return (ICoreObjectWrapperCollection<ITicketUnreadStatusTokenData>)this.GetMemberValue(RoleTicketUnreadStatusTokenData);
            }
        }

        /// <summary>
        /// Lists partners of type ITicketUserOptionsData. Their links are
        /// ITicketUnreadStatusTokenData objects, not a type named after the role.
        /// </summary>
        public ICoreObjectWrapperCollection<ITicketUserOptionsData> TicketUserOptions
        {
            get
            {
                return (ICoreObjectWrapperCollection<ITicketUserOptionsData>)this.GetMemberValue(RoleTicketUserOptions);
            }
        }

        /// <summary>
        /// Calls EnsureByRole for the options partner and casts the result to
        /// ITicketUnreadStatusTokenData.
        /// </summary>
        public ITicketUnreadStatusTokenData EnsureRoleTicketUserOptions(ITicketUserOptionsData obj)
        {
            return (ITicketUnreadStatusTokenData)this.EnsureByRole(RoleTicketUserOptions, obj);
        }

        /// <summary>
        /// Returns null when the options object has no token under this role.
        /// </summary>
        public ITicketUnreadStatusTokenData GetRoleTicketUserOptions(ITicketUserOptionsData obj)
        {
            return (ITicketUnreadStatusTokenData)this.GetByRole(RoleTicketUserOptions, obj);
        }

        /// <summary>
        /// Вернуть true, если объект был в роли, иначе false.
        /// </summary>
        public bool RemoveRoleTicketUserOptions(ITicketUserOptionsData obj)
        {
            // Looks up the token first, so an options object with no token returns false.
            var roleObject = (ITicketUnreadStatusTokenData)this.GetByRole(RoleTicketUserOptions, obj);
            if (roleObject == null)
            {
                return false;
            }

            // Deletes the token link; the ITicketUserOptionsData object itself is not deleted
            // here.
            roleObject.PrivateDelete();
            return true;
        }

        /// <summary>
        /// Position 19; a read-only collection like the other multi-valued roles.
        /// </summary>
        public ICoreObjectWrapperCollection<IToastMessageData> ToastMessages
        {
            get
            {
                return (ICoreObjectWrapperCollection<IToastMessageData>)this.GetMemberValue(RoleToastMessages);
            }
        }

        #endregion
    }
}
