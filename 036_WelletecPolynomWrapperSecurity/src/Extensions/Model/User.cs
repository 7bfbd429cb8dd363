/*
 * Wraps an IUserData record as a security user: almost every property reads and writes straight
 * through to Data, and member-change events from the data are re-raised as PropertyChanged under
 * the property names. Role, position and toast collections and the calculated name, role and
 * notification values are obtained from the registry's members factory, each together with the
 * publishers whose changes it depends on. Delete and the IsAdministrator setter guard against
 * removing the current user or the last administrator. Creating a toast message first trims the
 * oldest unpinned toasts so that at most 25 unpinned ones remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Extensions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Notifications;
using Welletec.Polynom.Wrapper.Notifications.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions;
using Welletec.Polynom.Wrapper.Security.Resources;
using StringResources = Welletec.Polynom.Wrapper.Security.Resources.StringResources;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
    using Engine.Orm.Interfaces;
    using Wrapper.Common.Extensions.Model.PersistentSubscriptions;

    /// <summary>
    /// Registry-backed model object for one user; the constructor only stores dependencies, and
    /// every other member works on the wrapped data or on objects reached through the registry.
    /// </summary>
    public class User :
        ModelObject,
        IUser
    {
        #region Fields

        /// <summary>
        /// Collaborators supplied by the constructor and kept for the object's lifetime: database
        /// lookups for password restore, the security registry, RTF conversion for Description, and
        /// the security manager used by the delete and admin checks.
        /// </summary>
        private readonly IDatabaseTools _databaseTools;
        private readonly ISecurityModelRegistry _registry;
        private readonly IRtfTools _rtfTools;
        private readonly ISecurityManager _securityManager;

        #region Fields: Members

        /// <summary>
        /// Collection members are held through weak references, so once no one else holds a strong
        /// reference the member may be collected; each is passed by ref to the members factory,
        /// which is handed the field to work with.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IRole>> _allRolesMember;
        /// <summary>
        /// Calculated string members, created on first read of the matching property through ??=
        /// and reused after that.
        /// </summary>
        private ICalculatedMember<string> _displayName;
        private ICalculatedMember<string> _fullName;
        private WeakReference<IStoredCollectionMember<IPosition>> _positionsMember;
        private WeakReference<IStoredCollectionMember<IRole>> _rolesMember;
        private ICalculatedMember<string> _shortDisplayName;

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// The security manager is read from the registry once, here; IsCurrent and the public
        /// SecurityManager property read the registry again on every call instead.
        /// </summary>
        public User(
            IUserData data,
            ISecurityModelRegistry registry,
            ISubscriptionsManager subscriptionsManager,
            IDatabaseTools databaseTools,
            IRtfTools rtfTools)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            _databaseTools = databaseTools;
            _rtfTools = rtfTools;
            _securityManager = _registry.SecurityManager;
        }

        #endregion

        #region Properties

        #region Properties: Private

        /// <summary>
        /// Resolved through the registry on every access rather than cached.
        /// </summary>
        private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

        #endregion

        #region Properties: Public Always

        public IUserOptions Options
        {
            // Each read asks the factory for a wrapper around Data.Options, so two reads may
            // return different wrapper objects over the same data.
            get => _registry.ModelObjectsFactory.CreateUserOptions(Data.Options);
            // Only the underlying options data is stored; assigning null clears Data.Options.
            private set => Data.Options = value?.Data;
        }

        #endregion

        #region Properties: IsPropertyAvailable

        public bool HasPhoto
        {
            // False both when no photo is stored and when the stored array is empty.
            get { return Photo is not null && Photo.Length > 0; }
        }

        public bool IsCurrent
        {
            // Uses the == operator against the registry's current user, read again on each call.
            get { return _registry.SecurityManager.CurrentUser == this; }
        }

        public UserStatus Status
        {
            get => Data.Status;
            set => Data.Status = value;
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Reads the stored hash for this user's current Login from the database tools and applies
        /// it through SetPassword, which overwrites all four password fields.
        /// </summary>
        public void RestorePasswordFromSqlServer()
        {
            var passwordHash = _databaseTools.GetPasswordHashForLogin(Login);
            SetPassword(passwordHash);
        }

        /// <summary>
        /// Copies hash, salt, algorithm and iteration count together; the algorithm type code is
        /// stored as its int value.
        /// </summary>
        public void SetPassword(PasswordHash passwordHash)
        {
            PasswordHash = passwordHash.Hash;
            PasswordSalt = passwordHash.Salt;
            PasswordAlgorithm = (int)passwordHash.HashAlgorithmTypeCode;
            PasswordIterationsCount = passwordHash.IterationsCount;
        }

        /// <summary>
        /// The last-administrator guard runs before the current-user guard, so that exception wins
        /// when both apply. Example: this user is an administrator and no other persistent admin
        /// exists; with transient users {this, other}, the count excluding this is 1, so it throws;
        /// with transient users {this} the count is 0 and deletion goes on.
        /// </summary>
        public void Delete()
        {
            if (_registry.GetAllPersistentAdmins().Except(new[] { this }).Any() == false && IsAdministrator)
            {
                var notPersistentUsersCount = _registry.AllUsers
                    .Where(user => user.StorageType == CoreObjectStorageType.Transient)
                    .Except(new[] { this }).Count();

                if (notPersistentUsersCount > 0)
                {
                    throw new CannotRemoveAdminRightFromLastUserException(StringResources.SecurityCannotRemoveAdminRightFromLastUserException);
                }
            }
            // Uses static object.Equals, unlike the IsAdministrator setter, which compares by
            // reference.
            if (Equals(this, _securityManager.CurrentUser))
            {
                throw new CannotDeleteCurrentUserException(StringResources.SecurityCannotDeleteCurrentUserException);
            }

            // Deletion itself is left to the data object; nothing on this wrapper is cleared here.
            Data.PrivateDelete();
        }

        public string Phone
        {
            get => Data.Phone;
            set => Data.Phone = value;
        }

        public byte[] Photo
        {
            get => Data.Photo;
            set => Data.Photo = value;
        }

        public string Web
        {
            get => Data.Web;
            set => Data.Web = value;
        }

        /// <summary>
        /// Exposed as Im but stored as Data.Messenger; ProcessMemberChangedEvent maps the Messenger
        /// change name back to Im.
        /// </summary>
        public string Im
        {
            get => Data.Messenger;
            set => Data.Messenger = value;
        }

        /// <summary>
        /// ExternalId is kept on the data through its IAbleToHaveExternalIdData interface, reached
        /// by casting Data.
        /// </summary>
        public Guid ExternalId
        {
            get => ((IAbleToHaveExternalIdData) Data).ExternalId;
            set => ((IAbleToHaveExternalIdData) Data).ExternalId = value;
        }

        IAbleToHaveExternalIdData IAbleToHaveExternalId.Data => Data;

        /// <summary>
        /// Only PersistentNotificationChangedEventArgs from an IToastMessagesPublisher are acted
        /// on; any other args or publisher type returns without effect.
        /// </summary>
        public void ProcessPersistentEvent(IPersistentPublisher publisher, IPersistentEventArgs args)
        {
            if (args is not PersistentNotificationChangedEventArgs notifyPersistentEvent)
            {
                return;
            }

            if (publisher is not IToastMessagesPublisher toastMessagesPublisher)
            {
                return;
            }

            Notify(notifyPersistentEvent.NotificationMessage, toastMessagesPublisher);
        }

        /// <summary>
        /// Hands the message to the registry's notification system with this user as the recipient.
        /// </summary>
        public void Notify(NotificationMessage notificationMessage, IToastMessagesPublisher publisher)
        {
            _registry.NotificationsModelRegistry.NotificationSystem.Notify(notificationMessage, this, publisher);
        }

        #endregion

        #region Implementation: IUser

        #region Implementation: IUser: Properties

        /// <summary>
        /// Hides base.Data with a cast to IUserData, which all the property accessors in this class
        /// go through.
        /// </summary>
        public IUserData Data => (IUserData)base.Data;

        public string Login
        {
            get => Data.Login;
            set
            {
                // The registry check runs before either field is written; LowerLogin is stored
                // alongside Login using ToLower, which follows the current culture.
                _registry.CheckUserIsNotExists(value);

                Data.Login = value;
                Data.LowerLogin = value.ToLower();
            }
        }

        public string LastName
        {
            get => Data.LastName;
            set => Data.LastName = value;
        }

        public string FirstName
        {
            get => Data.FirstName;
            set => Data.FirstName = value;
        }

        public string Patronymic
        {
            get => Data.Patronymic;
            set => Data.Patronymic = value;
        }

        public IModelCollection<IRole> Roles
        {
            get
            {
                // Stored collection over Data.Roles; the factory is handed _rolesMember by ref.
                return MembersFactory
                    .EnsureStoredCollectionMember(ref _rolesMember, Data.Roles, this, nameof(Roles)).Collection;
            }
        }

        public IModelCollection<IPosition> Positions
        {
            get
            {
                return MembersFactory
                    .EnsureStoredCollectionMember(ref _positionsMember, Data.Positions, this, nameof(Positions))
                    .Collection;
            }
        }

        /// <summary>
        /// Calculated collection: DeriveAllRoles supplies the contents and SubscribeAllRoles the
        /// publishers it depends on.
        /// </summary>
        public IModelCollection<IRole> AllRoles =>
            MembersFactory.EnsureCalculatedCollectionMember(ref _allRolesMember, this,
                DeriveAllRoles, SubscribeAllRoles, nameof(AllRoles)).Collection;

        public bool IsAdministrator
        {
            get => Data.IsAdministrator;

            set
            {
                // Assigning the current value returns early, so the checks below run only for a
                // real change.
                if (value == Data.IsAdministrator)
                {
                    return;
                }

                // Compared by reference with the security manager captured at construction.
                if (ReferenceEquals(this, _securityManager.CurrentUser))
                {
                    throw new CannotToChangeIsAdministratorCurrentUserException(StringResources
                        .SecurityCannotToChangeIsAdministratorCurrentUserException);
                }

                // Counts persistent admins only. Example: with exactly one persistent admin,
                // setting false throws; with two, setting false is allowed.
                if (_registry.GetAllPersistentAdmins().Count() == 1 && value == false)
                {
                    throw new CannotRemoveAdminRightFromLastUserException(StringResources
                        .SecurityCannotRemoveAdminRightFromLastUserException);
                }

                Data.IsAdministrator = value;
            }
        }


        #endregion

        #endregion

        #region ISecurityElement

        public string Code
        {
            get => ((ISecurityElementData)Data).Code;
            set => ((ISecurityElementData)Data).Code = value;
        }

        public string Description
        {
            get => ((IAbleToHaveDescriptionData)Data).Description;
            // The value is converted to RTF before it is stored, and the getter returns the stored
            // text unchanged, so a read can differ from what was assigned.
            set => ((IAbleToHaveDescriptionData)Data).Description = _rtfTools.ToRtf(value);
        }

        public string AdditionalInfo
        {
            get => Data.AdditionalInfo;
            set => Data.AdditionalInfo = value;
        }

        #endregion
        public string Email
        {
            get => Data.Email;
            set => Data.Email = value;
        }

        /// <summary>
        /// True whenever no password hash is stored, whether it is null or empty.
        /// </summary>
        public bool IsWindowsAutorization => PasswordHash is null || PasswordHash.Length == 0;

        #region Implementation: ISecurityAccessSubject

        #region Implementation: ISecurityAccessSubject: Properties

        public int PasswordAlgorithm
        {
            get => Data.PasswordAlgorithm;
            set => Data.PasswordAlgorithm = value;
        }

        public byte[] PasswordHash
        {
            get => Data.PasswordHash;
            set => Data.PasswordHash = value;
        }

        public int PasswordIterationsCount
        {
            get => Data.PasswordIterationsCount;
            set => Data.PasswordIterationsCount = value;
        }

        public byte[] PasswordSalt
        {
            get => Data.PasswordSalt;
            set => Data.PasswordSalt = value;
        }


        #region Implementation: ISecurityAccessSubject: Properties: Calculations

        /// <summary>
        /// Built once on first read, with LastName, FirstName and Patronymic as its publishers.
        /// </summary>
        public string FullName =>
            (_fullName ??= MembersFactory.CreateCalculatedMember<string>(this,
                CalculateFullName, nameof(FullName), GetPublishersFullName)).Value;

        public string DisplayName =>
            (_displayName ??= MembersFactory.CreateCalculatedMember<string>(this,
                CalculateDisplayName, nameof(DisplayName), GetPublishersDisplayName)).Value;

        public string ShortDisplayName =>
            (_shortDisplayName ??= MembersFactory.CreateCalculatedMember<string>(this,
                CalculateShortDisplayName, nameof(ShortDisplayName), GetPublishersShortDisplayName)).Value;

        /// <summary>
        /// Joins the non-blank parts in the order last, first, patronymic with single spaces.
        /// Example: "Doe", "   ", "Ann" gives "Doe Ann"; all blank gives an empty string.
        /// </summary>
        private string CalculateFullName()
        {
            var names = new List<string>();

            if (string.IsNullOrWhiteSpace(LastName) == false)
            {
                names.Add(LastName);
            }

            if (string.IsNullOrWhiteSpace(FirstName) == false)
            {
                names.Add(FirstName);
            }

            if (string.IsNullOrWhiteSpace(Patronymic) == false)
            {
                names.Add(Patronymic);
            }

            return string.Join(" ", names);
        }

        private IList<IPublisher> GetPublishersFullName()
        {
            return new List<IPublisher>
            {
                new MemberProxy(this, nameof(LastName)),
                new MemberProxy(this, nameof(FirstName)),
                new MemberProxy(this, nameof(Patronymic))
            };
        }

        /// <summary>
        /// Example: FullName "Doe Jane" and Login "jdoe" give "Doe Jane (jdoe)"; an empty FullName
        /// gives just "jdoe".
        /// </summary>
        private string CalculateDisplayName() =>
            string.IsNullOrEmpty(FullName) ? Login : FullName + $" ({Login})";

        /// <summary>
        /// The only publisher is a proxy for FullName.
        /// </summary>
        private IList<IPublisher> GetPublishersDisplayName() => new List<IPublisher>
        {
            new MemberProxy(this, nameof(FullName))
        };
        /// <summary>
        /// A missing last name always yields Login, whatever else is set. Examples: "Doe", "Jane",
        /// "Ann" gives "Doe J.A."; "Doe", "Jane", blank gives "Doe J"; "Doe", blank, "Ann" gives
        /// "Doe A"; "Doe" alone gives "Doe". Blank means null, empty or whitespace only.
        /// </summary>
        private string CalculateShortDisplayName()
        {
            bool isLastNameAvailable = string.IsNullOrWhiteSpace(LastName) == false;
            bool isFirstNameAvailable = string.IsNullOrWhiteSpace(FirstName) == false;
            bool isPatronymicAvailable = string.IsNullOrWhiteSpace(Patronymic) == false;

            string firstName = GetFirstLetter(FirstName);
            string patronymic = GetFirstLetter(Patronymic);

            if (isLastNameAvailable && isFirstNameAvailable && isPatronymicAvailable)
            {
                return $"{LastName} {firstName}.{patronymic}.";
            }
            else if (isLastNameAvailable == false)
            {
                return Login;
            }
            else if (isFirstNameAvailable)
            {
                return LastName + " " + firstName;
            }
            else if (isPatronymicAvailable)
            {
                return LastName + " " + patronymic;
            }
            else
            {
                return LastName;
            }
        }

        /// <summary>
        /// Returns the first character as a string, or null for null or empty text; whitespace-only
        /// text yields its first whitespace character.
        /// </summary>
        private string GetFirstLetter(string text) => text is not null && text.Length > 0 ? text[..1] : null;

        /// <summary>
        /// The same three name proxies as FullName, since this value reads those properties
        /// directly.
        /// </summary>
        private IList<IPublisher> GetPublishersShortDisplayName() => new List<IPublisher>
        {
            new MemberProxy(this, nameof(LastName)),
            new MemberProxy(this, nameof(FirstName)),
            new MemberProxy(this, nameof(Patronymic))
        };

        #endregion

        #endregion

        #region Overrides of ModelObject

        /// <summary>
        /// The base handling runs first; the switch then re-raises PropertyChanged under the public
        /// property name. Names not listed get only the base handling.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {
                case "Login":
                    OnPropertyChanged(nameof(Login));
                    break;

                case "LastName":
                    OnPropertyChanged(nameof(LastName));
                    break;

                case "FirstName":
                    OnPropertyChanged(nameof(FirstName));
                    break;

                case "Patronymic":
                    OnPropertyChanged(nameof(Patronymic));
                    break;

                case "IsAdministrator":
                    OnPropertyChanged(nameof(IsAdministrator));
                    break;

                case nameof(Code):
                    OnPropertyChanged(nameof(Code));
                    break;
                case nameof(Description):
                    OnPropertyChanged(nameof(Description));
                    break;
                case nameof(AdditionalInfo):
                    OnPropertyChanged(nameof(AdditionalInfo));
                    break;

                case nameof(Email):
                    OnPropertyChanged(nameof(Email));
                    break;

                case nameof(Phone):
                    OnPropertyChanged(nameof(Phone));
                    break;

                // HasPhoto is derived from Photo, so it is raised along with it.
                case nameof(Photo):
                    OnPropertyChanged(nameof(Photo));
                    OnPropertyChanged(nameof(HasPhoto));
                    break;

                case nameof(Web):
                    OnPropertyChanged(nameof(Web));
                    break;

                // The data member name Messenger is mapped to the Im property.
                case nameof(Data.Messenger):
                    OnPropertyChanged(nameof(Im));
                    break;

                case nameof(User.ExternalId):
                    OnPropertyChanged(nameof(ExternalId));
                    break;

                case nameof(Status):
                    OnPropertyChanged(nameof(Status));
                    break;
            }
        }

        #endregion

        #endregion

        #region RolePositionAndUserRoles

        /// <summary>
        /// The deduplicated union of direct and position roles, ordered by Name.
        /// </summary>
        private IEnumerable<IRole> DeriveAllRoles()
        {
            return GetAllRolesRawCollection().OrderBy(role => role.Name);
        }

        /// <summary>
        /// The publishers handed to the calculated AllRoles member: the direct Roles and Positions
        /// collections, every position's Roles collection, and a Name proxy for each role currently
        /// in the result, since the result is ordered by Name.
        /// </summary>
        private IList<IPublisher> SubscribeAllRoles()
        {
            IEnumerable<IRole> allRolesRawResultCollection = GetAllRolesRawCollection();

            var publishers = new List<IPublisher>
            {
                Roles,
                Positions
            };
            publishers.AddRange(Positions.Select(position => position.Roles));
            publishers.AddRange(allRolesRawResultCollection.Select(role => new MemberProxy(role, nameof(role.Name))));

            return publishers;

        }

        /// <summary>
        /// The HashSet drops a role reached both directly and through a position, or through
        /// several positions, using IRole equality.
        /// </summary>
        private IEnumerable<IRole> GetAllRolesRawCollection()
        {
            var resultRoles = new HashSet<IRole>();

            foreach (var role in Roles)
            {
                resultRoles.Add(role);
            }

            foreach (var position in Positions)
            {
                foreach (var role in position.Roles)
                {
                    resultRoles.Add(role);
                }
            }

            return resultRoles;
        }

        #endregion

        #region ISecurityAccessSubject

        public IAbleToHaveConflictData AbleToHaveConflictData => Data;

        /// <summary>
        /// Always reports no conflict for a user.
        /// </summary>
        public bool IsThereConflict() => false;
        ISecurityAccessSubjectData ISecurityAccessSubject.Data => Data;

        #endregion

        #region Implementation: IInNeedToCompleteCreate

        /// <summary>
        /// Attaches a fresh options object from the registry; the Options setter stores only its
        /// data.
        /// </summary>
        public void CompleteCreate()
        {
            Options = _registry.CreateUserOptions();
        }

        #endregion

        /// <summary>
        /// Every user known to the registry is treated as a sibling of this one.
        /// </summary>
        public IEnumerable<ICodeableApiObject> Siblings => _registry.AllUsers;
        ISecurityElementData ISecurityElement.Data => Data;
        public ISecurityManager SecurityManager => _registry.SecurityManager;

        #region Implementation: IAbleToHaveId

        public Guid Id => ((IAbleToHaveIdData)Data).Id;

        #endregion

        #region Члены IPersistentSubscriber

        IPersistentSubscriberData IPersistentSubscriber.Data => Data;

        #endregion

        #region INotificationOwner Members

        /// <summary>
        /// Notifications go to the same address as Email.
        /// </summary>
        public string EmailForNotifications => Email;

        public bool IsEmailNotificationEnabled
        {
            get
            {
                // Created once on first read, with the user's notification options and their
                // NotificationTypes member as publishers.
                return (_isEmailNotificationEnabled ??= MembersFactory.CreateCalculatedMember<bool>(this,
                    CalculateIsEmailNotificationEnabled, nameof(IsEmailNotificationEnabled), GetPublishersIsNotificationEnabled)).Value;
            }
        }

        private bool CalculateIsEmailNotificationEnabled()
        {
            const NotificationTypes notificationType = NotificationTypes.Email;

            return CalculateIsNotificationTypeEnabled(notificationType);
        }

        private bool CalculateIsNotificationTypeEnabled(NotificationTypes notificationType)
        {
            // True when the Options.UserNotificationOptions value, cast to
            // IUserNotificationOptions, has the requested NotificationTypes flag set.
            return ((IUserNotificationOptions)Options.UserNotificationOptions).NotificationTypes.HasFlag(notificationType);
        }

        #endregion

        #region Члены SystemNotificationOwner

        /// <summary>
        /// The cap applies to unpinned toasts only; pinned toasts are neither counted nor deleted.
        /// </summary>
        private const int MaxToastMessagesNumber = 25;

        public bool IsToastNotificationEnabled
        {
            get
            {
                return (_isToastNotificationEnabled ??= MembersFactory.CreateCalculatedMember<bool>(this,
                    CalculateIsToastNotificationEnabled, nameof(IsToastNotificationEnabled), GetPublishersIsNotificationEnabled)).Value;
            }
        }

        private bool CalculateIsToastNotificationEnabled()
        {
            const NotificationTypes notificationType = NotificationTypes.Toast;
            return CalculateIsNotificationTypeEnabled(notificationType);
        }

        private IList<IPublisher> GetPublishersIsNotificationEnabled()
        {
            return new List<IPublisher>(new IPublisher[]
            {
                Options.UserNotificationOptions,
                new MemberProxy(Options.UserNotificationOptions, nameof(IUserNotificationOptions.NotificationTypes))
            });
        }

        public void CreateToastMessage(NotificationMessage notificationMessage, IToastMessagesPublisher publisher)
        {
            // Trimming runs before creation so the new message fits under the cap. Example: with
            // 25 unpinned toasts, one is deleted, leaving 24, and the new toast brings the total
            // back to 25.
            DeleteOutdatedToastMessages();
            _registry.CreateToastMessage(notificationMessage, this, publisher);
        }

        private void DeleteOutdatedToastMessages()
        {
            // Each pass deletes the unpinned toast with the earliest DateOfCreation and counts
            // again, until fewer than 25 unpinned toasts remain.
            while (Toasts.Count(x => x.IsPinned == false) >= MaxToastMessagesNumber)
            {
                Toasts.Where(x => x.IsPinned == false).OrderBy(x => x.DateOfCreation).First().DeleteNotPinned();
            }
        }

        /// <summary>
        /// Stored collection over Data.ToastMessages; the factory is handed _toastsMember by ref.
        /// </summary>
        public IModelCollection<IToastMessage> Toasts => MembersFactory.EnsureStoredCollectionMember(ref _toastsMember, Data.ToastMessages, this, nameof(Toasts)).Collection;

        /// <summary>
        /// Fields backing the lazily created notification members and the toast collection above.
        /// </summary>
        private ICalculatedMember<bool> _isEmailNotificationEnabled;
        private ICalculatedMember<bool> _isToastNotificationEnabled;
        private WeakReference<IStoredCollectionMember<IToastMessage>> _toastsMember;



        #endregion
    }
}
