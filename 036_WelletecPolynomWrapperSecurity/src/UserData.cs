/*
 * Gives typed access to a user object in the runtime model. Each property reads or writes one
 * model member through the inherited GetMemberValue and SetMemberValue. The member is picked by a
 * descriptor that a static property fetches by position from the class's AllMembers list.
 * Descriptors are looked up again on every access, so the positions in this class must match the
 * member order the runtime classifier reports for UserData. Value-typed members are unboxed from
 * the stored object, and the Status enum passes through an int and uint conversion. Many-to-many
 * roles have Ensure, Get and Remove helpers that work on the link object joining this user to the
 * other end. Deletion of the user or of a link goes through PrivateDelete.
 */
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Notifications;

namespace Welletec.Polynom.Wrapper.Security
{
	/// <summary>
	/// The class keeps no instance fields. Every value is stored in and read from the base
	/// CoreObject's members, and the listed interfaces are met by the typed members below or by
	/// that base.
	/// </summary>
	public class UserData : CoreObject, IUserData, Welletec.Polynom.Wrapper.Common.Extensions.IAbleToHaveConflictData, ISecurityAccessSubjectData, ISecurityElementData, IAbleToHaveDescriptionData, ICoreObject, IAccessControlObject, Engine.Common.Interfaces.IAccessable, Engine.Common.Interfaces.IObjectIdentifier, Engine.Common.Interfaces.IIdentificable, System.IEquatable<Engine.Common.Interfaces.IIdentificable>, Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, IAbleToHaveIdData, IAbleToHaveExternalIdData, IPersistentSubscriberData, IToastOwnerData
	{
		// Model member names, for rules set by member name.
		public const string ToastMessagesRTEName = "ToastMessages";

		/// <summary>
		/// Protected, so only derived types can construct it. The arguments go straight to the
		/// CoreObject base. When storage type and state are omitted, the object is created with
		/// Persistent storage in the Original state.
		/// </summary>
		protected UserData(
			ICoreObjectManager objectManager,
			IRunTimeClass cls,
			Engine.Common.Identificable.CoreObjectIdentifier identifier,
			Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = Engine.Core.Entity.CoreObjectStorageType.Persistent,
			Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Original
			)
            : base(objectManager, cls, identifier, storageType, state)
		{
		}


/// <summary>
/// Deletes this user by calling PrivateDelete on itself. The Remove helpers below call the same
/// method on a link object instead, so they drop one association and leave the user in place.
/// </summary>
public void Delete()
                {
                    PrivateDelete();
                }
/// <summary>
/// Resolves the runtime classifier for UserData from the factory on every call, with no caching
/// here. Every descriptor property, and therefore every typed property read or write, repeats this
/// lookup. The cast throws InvalidCastException if the classifier returned is not an IRunTimeClass.
/// </summary>
public static IRunTimeClass RunTimeClass()
                {
                    return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(UserData));
                }
                        /// <summary>
                        /// Position 0 of AllMembers, which backs Description. Every descriptor
                        /// picks its member by a fixed index. Inserting, removing or reordering
                        /// members in the model shifts these positions and makes properties read
                        /// the wrong member. When the member at an index is of the other kind, the
                        /// explicit cast to IRunTimeAttribute or IRunTimeRole throws
                        /// InvalidCastException.
                        /// </summary>
                        public static IRunTimeAttribute AttributeDescription
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
                    }
                }
            /// <summary>
            /// Position 1, which backs Code.
            /// </summary>
            public static IRunTimeAttribute AttributeCode
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
                    }
                }
            /// <summary>
            /// Position 2. This role and the one at position 3 have descriptors only; no typed
            /// property in this class reads them.
            /// </summary>
            public static IRunTimeRole RoleContainers
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];
                    }
                }
            public static IRunTimeRole RoleSecurityElementsToContainerData
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];
                    }
                }
            /// <summary>
            /// Position 4, which backs the Guid-typed Id. Position 5 holds ExternalId, the other
            /// Guid attribute.
            /// </summary>
            public static IRunTimeAttribute AttributeId
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];
                    }
                }
            public static IRunTimeAttribute AttributeExternalId
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[5];
                    }
                }
            /// <summary>
            /// Positions 6 and 7 pair a target role with its link role. PersistentPublishers lists
            /// the publishers. PersistentSubscriptionData lists the link objects that
            /// EnsureRolePersistentPublishers returns.
            /// </summary>
            public static IRunTimeRole RolePersistentPublishers
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6];
                    }
                }
            public static IRunTimeRole RolePersistentSubscriptionData
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[7];
                    }
                }
            /// <summary>
            /// Position 8, which backs ToastMessages. That is the same name the
            /// ToastMessagesRTEName constant holds, so rules keyed by that name reach this role.
            /// </summary>
            public static IRunTimeRole RoleToastMessages
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[8];
                    }
                }
            /// <summary>
            /// Positions 9 to 27 are the user attributes, in alphabetical order of name except
            /// Status, which comes after Web at 27. A new attribute placed in that order would
            /// shift every later index.
            /// </summary>
            public static IRunTimeAttribute AttributeAdditionalInfo
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[9];
                    }
                }
            public static IRunTimeAttribute AttributeEmail
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[10];
                    }
                }
            public static IRunTimeAttribute AttributeFirstName
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[11];
                    }
                }
            /// <summary>
            /// Position 12. The stored value must be a boxed bool, which IsAdministrator unboxes.
            /// </summary>
            public static IRunTimeAttribute AttributeIsAdministrator
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[12];
                    }
                }
            public static IRunTimeAttribute AttributeLastName
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[13];
                    }
                }
            public static IRunTimeAttribute AttributeLogin
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[14];
                    }
                }
            public static IRunTimeAttribute AttributeLowerLogin
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[15];
                    }
                }
            /// <summary>
            /// Positions 16 and 17 back LowerLogin_H1 as an int and LowerLogin_H2 as a Guid, right
            /// after LowerLogin at 15.
            /// </summary>
            public static IRunTimeAttribute AttributeLowerLogin_H1
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[16];
                    }
                }
            public static IRunTimeAttribute AttributeLowerLogin_H2
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[17];
                    }
                }
            public static IRunTimeAttribute AttributeMessenger
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[18];
                    }
                }
            /// <summary>
            /// Positions 19 to 22 back PasswordAlgorithm and PasswordIterationsCount as int
            /// members, and PasswordHash and PasswordSalt as byte arrays.
            /// </summary>
            public static IRunTimeAttribute AttributePasswordAlgorithm
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[19];
                    }
                }
            public static IRunTimeAttribute AttributePasswordHash
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[20];
                    }
                }
            public static IRunTimeAttribute AttributePasswordIterationsCount
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[21];
                    }
                }
            public static IRunTimeAttribute AttributePasswordSalt
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[22];
                    }
                }
            public static IRunTimeAttribute AttributePatronymic
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[23];
                    }
                }
            public static IRunTimeAttribute AttributePhone
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[24];
                    }
                }
            public static IRunTimeAttribute AttributePhoto
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[25];
                    }
                }
            public static IRunTimeAttribute AttributeWeb
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[26];
                    }
                }
            /// <summary>
            /// Position 27, out of alphabetical order. It backs Status, which the model stores as
            /// an int.
            /// </summary>
            public static IRunTimeAttribute AttributeStatus
                {
                    get
                    {
                        return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[27];
                    }
                }
            /// <summary>
            /// Positions 28 and 29 pair the Positions target role with the UserPosition link role,
            /// whose objects EnsureRolePositions returns. Positions 30 and 31 do the same for Roles
            /// and UserRole.
            /// </summary>
            public static IRunTimeRole RolePositions
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[28];
                    }
                }
            public static IRunTimeRole RoleUserPosition
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[29];
                    }
                }
            public static IRunTimeRole RoleRoles
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[30];
                    }
                }
            public static IRunTimeRole RoleUserRole
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[31];
                    }
                }
            /// <summary>
            /// Position 32, a single-valued role that backs Options.
            /// </summary>
            public static IRunTimeRole RoleOptions
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[32];
                    }
                }
            /// <summary>
            /// Positions 33 to 39 have descriptors only; no typed property in this class reads
            /// them.
            /// </summary>
            public static IRunTimeRole RoleStructureItem
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[33];
                    }
                }
            public static IRunTimeRole RoleUserTableSettingsData
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[34];
                    }
                }
            public static IRunTimeRole RoleTickets
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[35];
                    }
                }
            public static IRunTimeRole RoleComments
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[36];
                    }
                }
            public static IRunTimeRole RoleLanes
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[37];
                    }
                }
            public static IRunTimeRole RoleLane
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[38];
                    }
                }
            /// <summary>
            /// Position 39 is the highest index used here. The classifier must therefore report at
            /// least 40 members for every descriptor to resolve.
            /// </summary>
            public static IRunTimeRole RoleLaneAvailableUserData
                {
                    get
                    {
                        return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[39];
                    }
                }
                    /// <summary>
                    /// Reference-typed attributes are cast with (string) or (byte[]). A null stored
                    /// value comes back as null, while a stored value of another type throws
                    /// InvalidCastException.
                    /// </summary>
                    public string AdditionalInfo
                    {
                        get
                        {
                            return (string)GetMemberValue(AttributeAdditionalInfo);
                        }
                        set
                        {
                            SetMemberValue(AttributeAdditionalInfo, value);
                        }
                    }
                    public string Email
                    {
                        get
                        {
                            return (string)GetMemberValue(AttributeEmail);
                        }
                        set
                        {
                            SetMemberValue(AttributeEmail, value);
                        }
                    }
                    public string FirstName
                    {
                        get
                        {
                            return (string)GetMemberValue(AttributeFirstName);
                        }
                        set
                        {
                            SetMemberValue(AttributeFirstName, value);
                        }
                    }
                    /// <summary>
                    /// Unboxing with (bool) requires the stored object to be exactly a boxed bool.
                    /// A null value throws NullReferenceException, and a boxed value of another
                    /// type throws InvalidCastException. The int and Guid properties below follow
                    /// the same rule.
                    /// </summary>
                    public bool IsAdministrator
                    {
                        get
                        {
                            return (bool)GetMemberValue(AttributeIsAdministrator);
                        }
                        set
                        {
                            SetMemberValue(AttributeIsAdministrator, value);
                        }
                    }
                    public string LastName
                    {
                        get
                        {
                            return (string)GetMemberValue(AttributeLastName);
                        }
                        set
                        {
                            SetMemberValue(AttributeLastName, value);
                        }
                    }
                    public string Login
                    {
                        get
                        {
                            return (string)GetMemberValue(AttributeLogin);
                        }
                        set
                        {
                            SetMemberValue(AttributeLogin, value);
                        }
                    }
                    /// <summary>
                    /// LowerLogin is stored on its own. No setter here updates it from Login, nor
                    /// updates LowerLogin_H1 and LowerLogin_H2 when it changes, so callers that set
                    /// one must set the others themselves.
                    /// </summary>
                    public string LowerLogin
                    {
                        get
                        {
                            return (string)GetMemberValue(AttributeLowerLogin);
                        }
                        set
                        {
                            SetMemberValue(AttributeLowerLogin, value);
                        }
                    }
                    /// <summary>
                    /// Cast with (int), so the member must hold a boxed int. A boxed long or short
                    /// would fail to unbox with InvalidCastException, and null throws
                    /// NullReferenceException.
                    /// </summary>
                    public int LowerLogin_H1
                    {
                        get
                        {
                            return (int)GetMemberValue(AttributeLowerLogin_H1);
                        }
                        set
                        {
                            SetMemberValue(AttributeLowerLogin_H1, value);
                        }
                    }
                    public System.Guid LowerLogin_H2
                    {
                        get
                        {
                            return (System.Guid)GetMemberValue(AttributeLowerLogin_H2);
                        }
                        set
                        {
                            SetMemberValue(AttributeLowerLogin_H2, value);
                        }
                    }
                    public string Messenger
                    {
                        get
                        {
                            return (string)GetMemberValue(AttributeMessenger);
                        }
                        set
                        {
                            SetMemberValue(AttributeMessenger, value);
                        }
                    }
                    /// <summary>
                    /// An int member, unboxed the same way as LowerLogin_H1. The setter boxes the
                    /// value and passes it to SetMemberValue unchanged.
                    /// </summary>
                    public int PasswordAlgorithm
                    {
                        get
                        {
                            return (int)GetMemberValue(AttributePasswordAlgorithm);
                        }
                        set
                        {
                            SetMemberValue(AttributePasswordAlgorithm, value);
                        }
                    }
                    /// <summary>
                    /// Returns the array object that GetMemberValue returns, with no copy made
                    /// here. Changing its elements works on that same reference.
                    /// </summary>
                    public byte[] PasswordHash
                    {
                        get
                        {
                            return (byte[])GetMemberValue(AttributePasswordHash);
                        }
                        set
                        {
                            SetMemberValue(AttributePasswordHash, value);
                        }
                    }
                    public int PasswordIterationsCount
                    {
                        get
                        {
                            return (int)GetMemberValue(AttributePasswordIterationsCount);
                        }
                        set
                        {
                            SetMemberValue(AttributePasswordIterationsCount, value);
                        }
                    }
                    /// <summary>
                    /// Same as PasswordHash: a byte array passed through without copying in either
                    /// direction.
                    /// </summary>
                    public byte[] PasswordSalt
                    {
                        get
                        {
                            return (byte[])GetMemberValue(AttributePasswordSalt);
                        }
                        set
                        {
                            SetMemberValue(AttributePasswordSalt, value);
                        }
                    }
                    public string Patronymic
                    {
                        get
                        {
                            return (string)GetMemberValue(AttributePatronymic);
                        }
                        set
                        {
                            SetMemberValue(AttributePatronymic, value);
                        }
                    }
                    public string Phone
                    {
                        get
                        {
                            return (string)GetMemberValue(AttributePhone);
                        }
                        set
                        {
                            SetMemberValue(AttributePhone, value);
                        }
                    }
                    public byte[] Photo
                    {
                        get
                        {
                            return (byte[])GetMemberValue(AttributePhoto);
                        }
                        set
                        {
                            SetMemberValue(AttributePhoto, value);
                        }
                    }
                    /// <summary>
                    /// The model stores Status as an int. The getter unboxes the int, reinterprets
                    /// it as uint, then converts it to UserStatus. In the default unchecked context
                    /// neither cast throws, so a stored -1 reads back as a UserStatus with value
                    /// 4294967295 (0xFFFFFFFF).
                    /// </summary>
                    public UserStatus Status
                    {
                        get
                        {
                            return (UserStatus)(uint)(int)GetMemberValue(AttributeStatus);
                        }
                        // The setter reverses the path, from UserStatus to uint and then to int. A
                        // value of 0x80000000 is stored as -2147483648, and the getter turns it
                        // back into 0x80000000, so the bits survive the round trip.
                        set
                        {
                            SetMemberValue(AttributeStatus, (int)(uint)value);
                        }
                    }
                    public string Web
                    {
                        get
                        {
                            return (string)GetMemberValue(AttributeWeb);
                        }
                        set
                        {
                            SetMemberValue(AttributeWeb, value);
                        }
                    }
                    /// <summary>
                    /// Id and ExternalId are Guid members at positions 4 and 5. As value types they
                    /// are never null once read, and a null stored value throws
                    /// NullReferenceException during unboxing.
                    /// </summary>
                    public System.Guid Id
                    {
                        get
                        {
                            return (System.Guid)GetMemberValue(AttributeId);
                        }
                        set
                        {
                            SetMemberValue(AttributeId, value);
                        }
                    }
                    public System.Guid ExternalId
                    {
                        get
                        {
                            return (System.Guid)GetMemberValue(AttributeExternalId);
                        }
                        set
                        {
                            SetMemberValue(AttributeExternalId, value);
                        }
                    }
                    public string Code
                    {
                        get
                        {
                            return (string)GetMemberValue(AttributeCode);
                        }
                        set
                        {
                            SetMemberValue(AttributeCode, value);
                        }
                    }
                    public string Description
                    {
                        get
                        {
                            return (string)GetMemberValue(AttributeDescription);
                        }
                        set
                        {
                            SetMemberValue(AttributeDescription, value);
                        }
                    }
                    /// <summary>
                    /// Options is a single-valued role read and written like an attribute. If
                    /// GetMemberValue returns null, the cast to the interface yields null. The
                    /// setter passes the object, or null, straight to SetMemberValue.
                    /// </summary>
                    public IUserOptionsData Options
                    {
                        get
                        {
                            return (IUserOptionsData)GetMemberValue(RoleOptions);
                        }
                        set
                        {
                            SetMemberValue(RoleOptions, value);
                        }
                    }
                    /// <summary>
                    /// Collection roles have only a getter. The collection object comes from
                    /// GetMemberValue, and membership changes go through it or through the Ensure
                    /// and Remove helpers, never through assignment.
                    /// </summary>
                    public ICoreObjectWrapperCollection<IPersistentPublisherData> PersistentPublishers
                    {
                        get
                        {
                            return (ICoreObjectWrapperCollection<IPersistentPublisherData>)GetMemberValue(RolePersistentPublishers);
                        }
                    }
                    /// <summary>
                    /// Ensures a link between this user and the given publisher and returns the
                    /// link object, cast to IPersistentSubscriptionData. obj is cast to ICoreObject
                    /// first, which throws InvalidCastException for an implementation that is not a
                    /// core object; a null obj passes that cast unchanged.
                    /// </summary>
                    public IPersistentSubscriptionData EnsureRolePersistentPublishers(IPersistentPublisherData obj)
                    {
                        return (IPersistentSubscriptionData)EnsureByRole(RolePersistentPublishers, (ICoreObject)obj);
                    }
                    /// <summary>
                    /// Looks up the existing link to obj without creating one. Expect null when
                    /// there is no link, as the Remove helper below does.
                    /// </summary>
                    public IPersistentSubscriptionData GetRolePersistentPublishers(IPersistentPublisherData obj)
                    {
                        return (IPersistentSubscriptionData)GetByRole(RolePersistentPublishers, (ICoreObject)obj);
                    }
                    public bool RemoveRolePersistentPublishers(IPersistentPublisherData obj)
                    {
                        // Removal deletes the link object found by GetByRole, not the publisher,
                        // so the publisher object stays intact. With no link found, it returns
                        // false and deletes nothing.
                        IPersistentSubscriptionData v = (IPersistentSubscriptionData)GetByRole(RolePersistentPublishers, (ICoreObject)obj);
                        if (v == null)
                            return false;
                        ((ICoreObject)v).PrivateDelete();
                        return true;
                    }
                    /// <summary>
                    /// Lists the link objects held under position 7. They are the same type
                    /// EnsureRolePersistentPublishers returns, so this collection gives the
                    /// subscriptions rather than the publishers.
                    /// </summary>
                    public Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Common.IPersistentSubscriptionData> PersistentSubscriptionData
                    {
                        get
                        {
                            return (Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Common.IPersistentSubscriptionData>)GetMemberValue(RolePersistentSubscriptionData);
                        }
                    }
                    /// <summary>
                    /// Lists the position objects at the far end of role 28. UserPosition further
                    /// down lists the IUserPosition links joining this user to them.
                    /// </summary>
                    public ICoreObjectWrapperCollection<IPositionData> Positions
                    {
                        get
                        {
                            return (ICoreObjectWrapperCollection<IPositionData>)GetMemberValue(RolePositions);
                        }
                    }
                    /// <summary>
                    /// Follows the same pattern as the publisher helpers. obj must be an
                    /// ICoreObject, and the result is the IUserPosition link, not the position.
                    /// </summary>
                    public IUserPosition EnsureRolePositions(IPositionData obj)
                    {
                        return (IUserPosition)EnsureByRole(RolePositions, (ICoreObject)obj);
                    }
                    public IUserPosition GetRolePositions(IPositionData obj)
                    {
                        return (IUserPosition)GetByRole(RolePositions, (ICoreObject)obj);
                    }
                    public bool RemoveRolePositions(IPositionData obj)
                    {
                        // Deletes only the IUserPosition link. The position object itself is not
                        // deleted by this method, and false means no link to obj was found.
                        IUserPosition v = (IUserPosition)GetByRole(RolePositions, (ICoreObject)obj);
                        if (v == null)
                            return false;
                        ((ICoreObject)v).PrivateDelete();
                        return true;
                    }
                    /// <summary>
                    /// Lists the role objects at the far end of role 30. UserRole further down
                    /// holds the IUserRole links to them.
                    /// </summary>
                    public ICoreObjectWrapperCollection<IRoleData> Roles
                    {
                        get
                        {
                            return (ICoreObjectWrapperCollection<IRoleData>)GetMemberValue(RoleRoles);
                        }
                    }
                    /// <summary>
                    /// Returns the IUserRole link for obj, whether the link already existed or
                    /// EnsureByRole has just made it available; obj must be an ICoreObject.
                    /// </summary>
                    public IUserRole EnsureRoleRoles(IRoleData obj)
                    {
                        return (IUserRole)EnsureByRole(RoleRoles, (ICoreObject)obj);
                    }
                    public IUserRole GetRoleRoles(IRoleData obj)
                    {
                        return (IUserRole)GetByRole(RoleRoles, (ICoreObject)obj);
                    }
                    public bool RemoveRoleRoles(IRoleData obj)
                    {
                        // Like RemoveRolePositions, this deletes the IUserRole link and leaves the
                        // role object itself in place. It returns false when no link to obj
                        // exists.
                        IUserRole v = (IUserRole)GetByRole(RoleRoles, (ICoreObject)obj);
                        if (v == null)
                            return false;
                        ((ICoreObject)v).PrivateDelete();
                        return true;
                    }
                    /// <summary>
                    /// Toast messages have a collection getter only. Unlike the Positions, Roles
                    /// and PersistentPublishers roles, there are no Ensure or Remove helpers for it
                    /// in this class.
                    /// </summary>
                    public ICoreObjectWrapperCollection<IToastMessageData> ToastMessages
                    {
                        get
                        {
                            return (ICoreObjectWrapperCollection<IToastMessageData>)GetMemberValue(RoleToastMessages);
                        }
                    }
                    /// <summary>
                    /// The link collection for position 29. Each entry is the kind of object
                    /// EnsureRolePositions returns and RemoveRolePositions deletes.
                    /// </summary>
                    public ICoreObjectWrapperCollection<IUserPosition> UserPosition
                    {
                        get
                        {
                            return (ICoreObjectWrapperCollection<IUserPosition>)GetMemberValue(RoleUserPosition);
                        }
                    }
                    /// <summary>
                    /// The link collection for position 31. It matches the objects EnsureRoleRoles
                    /// returns and RemoveRoleRoles deletes.
                    /// </summary>
                    public ICoreObjectWrapperCollection<IUserRole> UserRole
                    {
                        get
                        {
                            return (ICoreObjectWrapperCollection<IUserRole>)GetMemberValue(RoleUserRole);
                        }
                    }
	}
}
