/*
 * Creates and looks up the security model: users, roles, departments, positions, permissions, user
 * options and toast messages, all held by a core object manager and wrapped in model objects by
 * ISecurityModelFactory. Creation methods build a parameter dictionary, ask the object manager for
 * a data object with a chosen storage type, and hand that data to the factory. Lookups go through
 * GetAbleToHaveIdObject with the candidate runtime classes, through SecurityManager, or through
 * the All... collections, which are held in weak references. User creation runs in a fixed order:
 * the login check, then the default parameters with the first-administrator rule, then three
 * additional option sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Notifications;
using Welletec.Polynom.Wrapper.Notifications.Extensions.Model;
using Welletec.Polynom.Wrapper.Notifications.Extensions.Model.Notifiers;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Deployment;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Permissions;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Recent;
using Welletec.Polynom.Wrapper.Security.Resources;
using StringResources = Welletec.Polynom.Wrapper.Security.Resources.StringResources;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
    /// <summary>
    /// Репозиторий компонентов объектной модели конструктора.
    /// </summary>
    public class SecurityModelRegistry : ModelRegistry, ISecurityModelRegistry
    {
        /// <summary>
        /// Each of the three option creators is used twice. CreateUserBy asks it for a new option
        /// set for every created user, and the matching Get...Options method asks it to pick its
        /// own set out of an existing collection.
        /// </summary>
        private readonly IAdditionalUserOptionsCreator _restrictedListUserOptionsCreator;
        private readonly IAdditionalUserOptionsCreator _ticketUserOptionsCreator;
        private readonly IAdditionalUserOptionsCreator _userNotificationOptionsCreator;

        /// <summary>
        /// Taken from CommonModelRegistry in the constructor. It builds the members behind the
        /// All... collection properties, using the weak-reference fields below.
        /// </summary>
        private readonly IMembersFactory _collectionWrappersFactory;
        private readonly IDatabaseTools _databaseTools;
        private readonly IFavoritesCatalogFactory _favoritesCatalogFactory;

        /// <summary>
        /// Holds the AllDepartments member weakly. The field is passed by ref to
        /// EnsureStoredCollectionMember, so that helper can replace the reference. A WeakReference
        /// does not by itself keep its target alive.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IDepartment>> _allDepartmentsCollectionMember;

        /// <summary>
        /// Weak holder for the AllPermissions member, filled through the same by-ref call as the
        /// departments field.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IPermission>> _allPermissionsCollectionMember;

        /// <summary>
        /// Weak holder for the AllPositions member, which GetPositionByCode and
        /// GetPositionByExternalId read through the property.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IPosition>> _allPositionsCollectionMember;

        /// <summary>
        /// Weak holder for the AllRoles member, used by GetRoleByExternalId through the property.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IRole>> _allRolesCollectionMember;

        /// <summary>
        /// Weak holder for the AllUsers member. GetAllPersistentAdmins and GetUserByExternalId read
        /// AllUsers, so the administrator rule for new users goes through it.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IUser>> _allUsersCollectionMember;

        ///<summary>
        /// Конструктор.
        ///</summary>
        public SecurityModelRegistry(
            ICoreObjectManager objectManager,
            ISecurityModelFactory factory,
            IDatabaseTools databaseTools,
            IFavoritesCatalogFactory favoritesCatalogFactory,
            ICommonModelRegistry commonModelRegistry,
            IAdditionalUserOptionsCreator restrictedListUserOptionsCreator,
            IAdditionalUserOptionsCreator ticketUserOptionsCreator,
            IAdditionalUserOptionsCreator userNotificationOptionsCreator,
            IExternalAuthorizationModelRegistry externalAuthorizationModelRegistry,
            INotificationsModelRegistry notificationsModelRegistry)
            : base(factory, objectManager)
        {
            _databaseTools = databaseTools;
            _favoritesCatalogFactory = favoritesCatalogFactory;
            _restrictedListUserOptionsCreator = restrictedListUserOptionsCreator;
            _ticketUserOptionsCreator = ticketUserOptionsCreator;
            _userNotificationOptionsCreator = userNotificationOptionsCreator;
            // CommonModelRegistry must be assigned before the next line reads its MembersFactory.
            // Reversing the two would read the property before it is set.
            CommonModelRegistry = commonModelRegistry;
            _collectionWrappersFactory = CommonModelRegistry.MembersFactory;
            ExternalAuthorizationModelRegistry = externalAuthorizationModelRegistry;
            NotificationsModelRegistry = notificationsModelRegistry;
            ModelObjectsFactory = factory;
            // Runs last, after every field and property is set, because the manager receives this
            // registry as an argument and is built by ModelObjectsFactory. The factory used here
            // is the same object given to the base constructor.
            SecurityManager = ModelObjectsFactory.CreateSecurityManager(this, _objectManager.AccessControlManager,
                new DomainUserExistsChecker());
        }

        /// <inheritdoc/>
        public IPosition GetPositionByCode(string code)
        {
            // Scans AllPositions and returns the first position whose Code equals code by ordinal,
            // case-sensitive comparison, or null when none matches. If several positions share a
            // code, the collection's order decides which one is returned.
            return AllPositions.FirstOrDefault(item => item.Code == code);
        }

        /// <inheritdoc/>
        public IUser CreateUser(Guid userId, string login)
        {
            // The duplicate check runs before any parameters are built. An existing login
            // therefore throws UserAlreadyExistsException before the administrator lookup or any
            // object creation happens.
            CheckUserIsNotExists(login);
            var defaultParameters = GetDefaultParametersForUserCreation(userId, login);
            return CreateUserBy(defaultParameters);
        }

        /// <inheritdoc/>
        public IUser CreateUser(string login)
        {
            CheckUserIsNotExists(login);
            // The other create methods call GenerateNewGuid when no id is given, but this path
            // takes the user id from Guid.NewGuid.
            var defaultParameters = GetDefaultParametersForUserCreation(Guid.NewGuid(), login);
            return CreateUserBy(defaultParameters);
        }

        /// <inheritdoc/>
        public IUser CreateUser(Guid userId, string login, PasswordHash passwordHash)
        {
            CheckUserIsNotExists(login);

            // Only a null Hash is rejected; salt, algorithm code and iteration count are copied
            // unchecked. The login check has already run, so a duplicate login is reported ahead
            // of an empty password.
            if (passwordHash.Hash == null)
            {
                throw new PasswordIsEmptyException(StringResources.SecurityPasswordIsEmptyException);
            }

            var defaultParameters = GetDefaultParametersForUserCreation(userId, login, passwordHash);

            return CreateUserBy(defaultParameters);
        }

        /// <inheritdoc/>
        public IUser CreateUser(string login, PasswordHash passwordHash)
        {
            CheckUserIsNotExists(login);
            // Same order as the overload that takes an id: the duplicate-login check first, then
            // the null-hash check.
            if (passwordHash.Hash == null)
            {
                throw new PasswordIsEmptyException(StringResources.SecurityPasswordIsEmptyException);
            }

            var defaultParameters = GetDefaultParametersForUserCreation(Guid.NewGuid(), login, passwordHash);
            return CreateUserBy(defaultParameters);
        }

        /// <inheritdoc/>
        public IPosition CreatePosition(Guid id, IDepartment department, string name)
        {
            // Only Id goes into the creation parameters; Department and Name are set on the data
            // object after it exists. department must be non-null, because its Data is read
            // without a check, unlike superDepartment in CreateDepartment.
            var creationParams = new Dictionary<string, object>
            {
                {
                    "Id", id
                }
            };
            var data = _objectManager.Create<PositionData>(CoreObjectStorageType.Permanent, creationParams);
            data.Department = department.Data;
            data.Name = name;
            return ModelObjectsFactory.CreatePosition(data);
        }

        /// <inheritdoc/>
        public IPermission CreatePermission(Guid id, string name, string code)
        {
            // Name, code and id are all passed at creation, so the permission data has them from
            // the start. Nothing here checks that code is unique.
            var creationParams = new Dictionary<string, object>
            {
                {
                    "Name", name
                },
                {
                    "Code", code
                },
                {
                    "Id", id
                }
            };
            var data = _objectManager.Create<PermissionData>(CoreObjectStorageType.Permanent, creationParams);
            return ModelObjectsFactory.CreatePermission(data);
        }

        /// <inheritdoc/>
        public IPermission CreatePermission(string name, string code)
        {
            // The id comes from GenerateNewGuid, and the overload that takes an id does the rest
            // of the work.
            return CreatePermission(GenerateNewGuid(), name, code);
        }

        /// <inheritdoc/>
        public IDepartment CreateDepartment(IDepartment superDepartment, string name)
        {
            return CreateDepartment(GenerateNewGuid(), superDepartment, name);
        }

        /// <inheritdoc/>
        public IRole CreateRole(Guid id, string name)
        {
            // The role is created with only Id. Name is set through the model object, and
            // CompleteCreate is called only after that, so it sees the name already in place.
            var creationParams = new Dictionary<string, object>
            {
                {
                    "Id", id
                }
            };
            var data = _objectManager.Create<RoleData>(CoreObjectStorageType.Permanent, creationParams);
            var role = ModelObjectsFactory.CreateRole(data);
            role.Name = name;
            role.CompleteCreate();
            return role;
        }

        /// <inheritdoc/>
        public IRole CreateRole(string name)
        {
            return CreateRole(GenerateNewGuid(), name);
        }

        /// <inheritdoc/>
        public IUserOptions CreateUserOptions()
        {
            // Created with Persistent storage and null parameters, so the user options start with
            // whatever values the object manager gives a new object.
            var data = _objectManager.Create<UserOptionsData>(CoreObjectStorageType.Persistent, null);
            return ModelObjectsFactory.CreateUserOptions(data);
        }

        /// <inheritdoc/>
        public IDepartment CreateDepartment(Guid id, IDepartment superDepartment, string name)
        {
            var paramsForCreation = new Dictionary<string, object>
            {
                {
                    "Id", id
                },
                {
                    "Name", name
                }
            };
            // superDepartment is optional. Null leaves the SuperDepartment key out of the
            // parameters, while a given parent contributes its Data object.
            if (superDepartment != null)
            {
                paramsForCreation.Add("SuperDepartment", superDepartment.Data);
            }

            var data = _objectManager.Create<DepartmentData>(CoreObjectStorageType.Permanent, paramsForCreation);
            return ModelObjectsFactory.CreateDepartment(data);
        }

        /// <inheritdoc />
        public IEnumerable<IUser> GetAllPersistentAdmins()
        {
            // Only persistent users (as CreateUser makes them) count as administrators here; users
            // with another storage type are ignored even if IsAdministrator is set.
            return AllUsers.Where(user => user.StorageType == CoreObjectStorageType.Persistent && user.IsAdministrator);
        }

        /// <inheritdoc />
        public IFavoritesCatalogFromSecurity CreateFavoritesCatalog(IUserOptions userOptions)
        {
            return _favoritesCatalogFactory.CreateFavoritesCatalog(userOptions);
        }

        /// <inheritdoc />
        public IAbleToBeRecent GetAbleToBeRecent(Guid id)
        {
            // The candidate classes are every implementor of the recent-capable runtime interface,
            // so an object of any of those types can be found by id. A null result passes through
            // the cast as null.
            return (IAbleToBeRecent)GetAbleToHaveIdObject(id, IAbleToBeRecentDataProxy.RunTimeInterface().Implementors);
        }

        /// <inheritdoc />
        public IAbleToBeRecent GetAbleToBeRecent(IAbleToBeRecentData data)
        {
            // Uses the factory's generic Create rather than a typed method, then casts the wrapper
            // to IAbleToBeRecent.
            return (IAbleToBeRecent)ModelObjectsFactory.Create(data);
        }

        /// <inheritdoc />
        public IPermission GetPermission(IPermissionData data)
        {
            return ModelObjectsFactory.CreatePermission(data);
        }

        /// <inheritdoc />
        public IUser GetUserByLogin(string login)
        {
            // The login lookup is left entirely to SecurityManager. CheckUserIsNotExists depends
            // on it returning null for an unknown login.
            return SecurityManager.GetUserByLogin(login);
        }
        
        /// <summary>
        /// Репозиторий модели конструктора, который создает элементы данной модели.
        /// </summary>
        public ISecurityModelFactory ModelObjectsFactory { get; }

        /// <inheritdoc />
        public ICommonModelRegistry CommonModelRegistry { get; }

        /// <inheritdoc />
        public INotificationsModelRegistry NotificationsModelRegistry { get; }

        /// <inheritdoc />
        public IExternalAuthorizationModelRegistry ExternalAuthorizationModelRegistry { get; }

        /// <summary>
        /// Все пользователи
        /// </summary>
        public IModelCollection<IUser> AllUsers =>
            _collectionWrappersFactory.EnsureStoredCollectionMember(ref _allUsersCollectionMember,
                _objectManager.AllInstances<IUserData>(), this, "AllUsers").Collection;

        /// <summary>
        /// Все должности
        /// </summary>
        public IModelCollection<IPosition> AllPositions =>
            _collectionWrappersFactory.EnsureStoredCollectionMember(ref _allPositionsCollectionMember,
                _objectManager.AllInstances<IPositionData>(), this, "AllPositions").Collection;

        /// <summary>
        /// Все подразделения
        /// </summary>
        public IModelCollection<IDepartment> AllDepartments =>
            _collectionWrappersFactory.EnsureStoredCollectionMember(ref _allDepartmentsCollectionMember,
                _objectManager.AllInstances<IDepartmentData>(), this, "AllDepartments").Collection;

        /// <summary>
        /// Все роли
        /// </summary>
        public IModelCollection<IRole> AllRoles =>
            _collectionWrappersFactory.EnsureStoredCollectionMember(ref _allRolesCollectionMember,
                _objectManager.AllInstances<IRoleData>(), this, "AllRoles").Collection;

        /// <summary>
        /// Все права
        /// </summary>
        public IModelCollection<IPermission> AllPermissions =>
            _collectionWrappersFactory.EnsureStoredCollectionMember(ref _allPermissionsCollectionMember,
                _objectManager.AllInstances<IPermissionData>(), this, "AllPermissions").Collection;

        /// <summary>
        /// Менеджер безопасности
        /// </summary>
        public ISecurityManager SecurityManager { get; }

        /// <inheritdoc />
        public IRole AdministratorsRole => GetRole(SecurityModelDeployer.Roles.AdministratorsId);

        /// <inheritdoc />
        public IRole TicketsAdministratorsRole => GetRole(SecurityModelDeployer.Roles.TicketsAdministratorsId);

        /// <inheritdoc />
        public IRole ExpertsRole => GetRole(SecurityModelDeployer.Roles.ExpertsId);

        /// <inheritdoc />
        public IRole UsersRole => GetRole(SecurityModelDeployer.Roles.UsersId);

        /// <inheritdoc />
        public IPermission AddLibraryComponentsPermission =>
            GetPermission(SecurityModelDeployer.Permissions.AddLibraryComponentsId);

        /// <inheritdoc />
        public IPermission EditApplicabilityPermission =>
            GetPermission(SecurityModelDeployer.Permissions.EditApplicabilityId);

        /// <inheritdoc />
        public IPermission VerticalAdministrationPermission =>
            GetPermission(SecurityModelDeployer.Permissions.VerticalAdministrationId);

        /// <inheritdoc />
        public IPermission VerticalEditreportsPermission =>
            GetPermission(SecurityModelDeployer.Permissions.VerticalEditreportsId);

        /// <inheritdoc />
        public IPermission CuttingModesAdministrationPermission =>
            GetPermission(SecurityModelDeployer.Permissions.CuttingModesAdministrationId);

        /// <inheritdoc />
        public IPermission WeldingAdministrationPermission =>
            GetPermission(SecurityModelDeployer.Permissions.WeldingAdministrationId);

        /// <inheritdoc />
        public IPermission ModnormAdministrationPermission =>
            GetPermission(SecurityModelDeployer.Permissions.ModnormAdministrationId);

        /// <inheritdoc />
        public IPermission WorknormAdministrationPermission =>
            GetPermission(SecurityModelDeployer.Permissions.WorknormAdministrationId);

        /// <inheritdoc />
        public IPermission UseAllTypesizesTabPermission =>
            GetPermission(SecurityModelDeployer.Permissions.UseAllTypesizesTabId);

        /// <inheritdoc />
        public IPermission EditRestrictiveLists =>
            GetPermission(SecurityModelDeployer.Permissions.EditRestrictedLists);

        /// <inheritdoc />
        public IPermission ObjectInAllRestrictiveLists =>
            GetPermission(SecurityModelDeployer.Permissions.ObjectInAllRestrictedLists);

        /// <inheritdoc />
        public IPermission UseAllTicketsCategory =>
            GetPermission(SecurityModelDeployer.Permissions.UseAllTicketsCategory);

        /// <inheritdoc />
        public IPermission ObjectsWithoutRestrictiveLists =>
            GetPermission(SecurityModelDeployer.Permissions.ObjectsWithoutRestrictiveLists);

        /// <inheritdoc />
        public IPermission UseConstructorComponentsTab =>
            GetPermission(SecurityModelDeployer.Permissions.UseConstructorComponentsTab);

        /// <inheritdoc />
        public IUser GetUser(Guid id)
        {
            // Searches only the user runtime class by id. GetRole, GetDepartment, GetPosition and
            // GetPermission follow the same pattern with their own class, and GetSecuritySubject
            // passes two classes.
            return (IUser)GetAbleToHaveIdObject(id, new[]
            {
                UserData.RunTimeClass()
            });
        }

        /// <inheritdoc />
        public IUser GetUser(IUserData userData)
        {
            return ModelObjectsFactory.CreateUser(userData);
        }

        /// <inheritdoc />
        public IUser GetUser(int userId)
        {
            // Builds a core identifier from the user class's ShortClassId and the integer key,
            // loads the data at once with RightNow, and wraps it through GetUser(IUserData).
            var userClass = UserData.RunTimeClass();
            var userIdentifier = CoreObjectIdentifier.Create(userClass.ShortClassId, userId);
            var userData = _objectManager.GetObject<IUserData>(userIdentifier, DataObjectLoadType.RightNow);
            return GetUser(userData);
        }

        /// <inheritdoc />
        public IRole GetRole(Guid id)
        {
            // The four role properties use this method, so each read of AdministratorsRole or the
            // others does a fresh lookup; nothing is cached in this class.
            return (IRole)GetAbleToHaveIdObject(id, new[]
            {
                RoleData.RunTimeClass()
            });
        }

        /// <inheritdoc />
        public IRole GetRole(IRoleData roleData)
        {
            return ModelObjectsFactory.CreateRole(roleData);
        }

        /// <inheritdoc />
        public IDepartment GetDepartment(Guid id)
        {
            return (IDepartment)GetAbleToHaveIdObject(id, new[]
            {
                DepartmentData.RunTimeClass()
            });
        }

        /// <inheritdoc />
        public IDepartment GetDepartment(IDepartmentData departmentData)
        {
            return ModelObjectsFactory.CreateDepartment(departmentData);
        }

        /// <inheritdoc />
        public IPosition GetPosition(Guid id)
        {
            return (IPosition)GetAbleToHaveIdObject(id, new[]
            {
                PositionData.RunTimeClass()
            });
        }

        /// <inheritdoc />
        public IPosition GetPosition(IPositionData positionData)
        {
            return ModelObjectsFactory.CreatePosition(positionData);
        }

        /// <inheritdoc />
        public IPermission GetPermission(Guid id)
        {
            // Every permission property resolves through this method, so, as with the roles, each
            // read looks the permission up again by its deployer id.
            return (IPermission)GetAbleToHaveIdObject(id, new[]
            {
                PermissionData.RunTimeClass()
            });
        }

        /// <inheritdoc />
        public IPosition CreatePosition(IDepartment department, string name)
        {
            return CreatePosition(GenerateNewGuid(), department, name);
        }

        /// <inheritdoc />
        public IUser ImportFromDb(string login, Guid? id)
        {
            // The login record decides the import path. Without Windows authorization, the stored
            // password hash is read from the database and passed on; a Windows login creates the
            // user without password fields. Both paths go through CreateUser, so the
            // duplicate-login check and the first-administrator rule also apply to imports.
            var loginInfo = _databaseTools.GetLogin(login);
            if (!loginInfo.IsWindowsAuthorization)
            {
                var phash = _databaseTools.GetPasswordHashForLogin(login);
                return id.HasValue ? CreateUser(id.Value, login, phash) : CreateUser(login, phash);
            }

            return id.HasValue ? CreateUser(id.Value, login) : CreateUser(login);
        }

        /// <inheritdoc />
        public void MakePermanent(IRunTimeClass @class)
        {
            // Each object that GetFetchedObjects returns for the class is loaded right away and
            // marked permanent one at a time.
            var objectsOfClass = _objectManager.GetFetchedObjects(@class, DataObjectLoadType.RightNow);
            foreach (var coreObject in objectsOfClass) coreObject.SetPermanent();
        }

        /// <inheritdoc />
        public void Deploy()
        {
            // Passes this registry and the object manager's access control manager to
            // SecurityModelDeployer. The role and permission properties above look up ids defined
            // in that deployer.
            SecurityModelDeployer.Deploy(this, _objectManager.AccessControlManager);
        }

        /// <inheritdoc />
        public IList<IAwaiterOfRoleCreationEvent> GetAllAwaiterOfRoleCreationEvent()
        {
            // Loads every data object that implements the awaiter interface, wraps each through
            // the generic factory Create, and casts it. Cast throws InvalidCastException if any
            // wrapper does not implement IAwaiterOfRoleCreationEvent. ToList builds a new list on
            // each call.
            return _objectManager
                .GetObjects(IAwaiterOfRoleCreationEventDataProxy.RunTimeInterface(), DataObjectLoadType.RightNow)
                .Select(item => ModelObjectsFactory.Create(item))
                .Cast<IAwaiterOfRoleCreationEvent>()
                .ToList();
        }

        /// <inheritdoc />
        public IEnumerable<IUser> GetCreatedUsers(Func<IUserData, bool> filterFunc)
        {
            // filterFunc is handed to the object manager together with the user class, and each
            // resulting data object is wrapped by GetUser. Select is deferred, so each enumeration
            // of the result runs the query and the wrapping again.
            return _objectManager.GetCreatedObjects(UserData.RunTimeClass(), filterFunc).Select(GetUser);
        }

        /// <inheritdoc />
        public IUser GetUserByExternalId(Guid externalId)
        {
            // The whole AllUsers collection is handed to SecurityManager to search. The role,
            // department and position variants below do the same with their own collections.
            return SecurityManager.GetByExternalId(externalId, AllUsers);
        }

        /// <inheritdoc />
        public IRole GetRoleByExternalId(Guid externalId)
        {
            return SecurityManager.GetByExternalId(externalId, AllRoles);
        }

        /// <inheritdoc />
        public IDepartment GetDepartmentByExternalId(Guid externalId)
        {
            return SecurityManager.GetByExternalId(externalId, AllDepartments);
        }

        /// <inheritdoc />
        public IPosition GetPositionByExternalId(Guid externalId)
        {
            return SecurityManager.GetByExternalId(externalId, AllPositions);
        }

        /// <inheritdoc />
        public ISecurityAccessSubject GetSecuritySubject(Guid id)
        {
            // Accepts either a user id or a role id, so the result may be either kind of subject.
            return (ISecurityAccessSubject)GetAbleToHaveIdObject(id,
                new[]
                {
                    UserData.RunTimeClass(),
                    RoleData.RunTimeClass()
                });
        }

        /// <inheritdoc />
        public ISecurityAccessSubject GetSecuritySubject(string id)
        {
            // Guid.Parse throws ArgumentNullException for null and FormatException for text that
            // is not a Guid; neither exception is caught here.
            var guid = Guid.Parse(id);
            return GetSecuritySubject(guid);
        }

        /// <inheritdoc />
        public void CheckUserIsNotExists(string login)
        {
            // Throws whenever SecurityManager finds a user for the login, so a null result is the
            // only way to pass.
            if (GetUserByLogin(login) != null) throw new UserAlreadyExistsException(StringResources.SecurityUserAlreadyExistsException, login);
        }

        /// <inheritdoc />
        public IUserNotificationOptions CreateUserNotificationOptions()
        {
            var creationParams = new Dictionary<string, object>
            {
                {
                    "NotificationTypes", NotificationTypes.DefaultTypes
                }
            };
            // Persistent, as the user's other options: Permanent marks a system object, which the engine refuses
            // to change once stored (SystemObjectFault), and each user changes his notification types.
            var data = _objectManager.Create<UserNotificationOptionsData>(CoreObjectStorageType.Persistent, creationParams);
            return ModelObjectsFactory.CreateUserNotificationOptions(data);
        }

        /// <inheritdoc />
        public IAdditionalUserOptions GetRestrictedListUserOptions(
            IModelCollection<IAdditionalUserOptions> additionalUserOptions)
        {
            // Delegates to the restricted-list creator, which picks its own option set from the
            // given collection. The ticket and notification variants below use their creators the
            // same way.
            return _restrictedListUserOptionsCreator.GetAdditionalUserOptions(additionalUserOptions);
        }

        /// <inheritdoc />
        public IAdditionalUserOptions GetTicketUserOptions(
            IModelCollection<IAdditionalUserOptions> additionalUserOptions)
        {
            return _ticketUserOptionsCreator.GetAdditionalUserOptions(additionalUserOptions);
        }

        /// <inheritdoc />
        public IAdditionalUserOptions GetUserNotificationOptions(
            IModelCollection<IAdditionalUserOptions> additionalUserOptions)
        {
            return _userNotificationOptionsCreator.GetAdditionalUserOptions(additionalUserOptions);
        }

        /// <summary>
        /// Creates the persistent user record and attaches exactly three additional option sets,
        /// notification, restricted list and ticket, in that order. Each creator builds its own
        /// option object; only its Data is added to the user's options.
        /// </summary>
        private IUser CreateUserBy(Dictionary<string, object> defaultParameters)
        {
            // Persistent, not Permanent: the engine refuses any change to a current permanent object, and
            // roles, positions and the external sync treat permanent users as built-in accounts.
            var user = _objectManager.Create<UserData>(CoreObjectStorageType.Persistent, defaultParameters);
            // user.Options and its AdditionalUserOptions collection are used right after Create
            // with no null check, so the created user data must already carry them.
            user.Options.AdditionalUserOptions.Add(_userNotificationOptionsCreator.CreateAdditionalUserOptions().Data);
            user.Options.AdditionalUserOptions.Add(_restrictedListUserOptionsCreator.CreateAdditionalUserOptions().Data);
            user.Options.AdditionalUserOptions.Add(_ticketUserOptionsCreator.CreateAdditionalUserOptions().Data);
            // Wrapping happens after the option sets are attached, so the returned IUser is built
            // over data that already holds all three.
            return ModelObjectsFactory.CreateUser(user);
        }

        /// <summary>
        /// Extends the password-less parameter set with four password keys. The base set contains
        /// none of these keys, so each indexer assignment adds a new entry and overwrites nothing.
        /// </summary>
        private Dictionary<string, object> GetDefaultParametersForUserCreation(Guid userId, string login, PasswordHash passwordHash)
        {
            var defaultParameters = GetDefaultParametersForUserCreation(userId, login);
            defaultParameters["PasswordHash"] = passwordHash.Hash;
            defaultParameters["PasswordSalt"] = passwordHash.Salt;
            defaultParameters["PasswordAlgorithm"] = passwordHash.HashAlgorithmTypeCode;
            defaultParameters["PasswordIterationsCount"] = passwordHash.IterationsCount;

            return defaultParameters;
        }

        /// <summary>
        /// Decides the administrator flag for a new user: the user becomes an administrator only
        /// when no persistent user with IsAdministrator set exists yet, so the first persisted login
        /// gets full rights and every later one starts as an ordinary user. The check reads
        /// AllUsers, so a user created earlier in the same unit of work but not yet in it may
        /// not count here.
        /// </summary>
        private Dictionary<string, object> GetDefaultParametersForUserCreation(Guid userId, string login)
        {
            var isAdmin = false;
            // Any() over GetAllPersistentAdmins means one existing persistent administrator is
            // enough to turn this off; deleting or demoting every administrator turns it back on
            // for the next created user.
            if (GetAllPersistentAdmins().Any() == false)
            {
                isAdmin = true;
            }
            // LowerLogin is login.ToLower() under the current culture, so login must be non-null
            // here. Status starts as UserStatus.Normal. For example, with no persistent
            // administrator yet, login "Admin" gets LowerLogin "admin" and IsAdministrator true.
            return new Dictionary<string, object>
            {
                {
                    "Login", login
                },
                {
                    "LowerLogin", login.ToLower()
                },
                {
                    "IsAdministrator", isAdmin
                },
                {
                    "Id", userId
                },
                {
                    "Status", UserStatus.Normal
                }
            };
        }

        /// <summary>
        /// Used by the permission, department, role and position overloads that take no id. The
        /// value comes from CombGuidHelper, not from Guid.NewGuid as in user creation.
        /// </summary>
        private Guid GenerateNewGuid()
        {
            return CombGuidHelper.NewGuid();
        }

        /// <inheritdoc/>
        public IToastMessage CreateToastMessage(NotificationMessage message, IUser userToGetMessage, IToastMessagesPublisher publisher)
        {
            // Owner is the receiving user's data and Publisher is the publisher's data, so both
            // arguments must be non-null. DateOfCreation uses DateTime.Now, which is local time,
            // and every message starts unpinned.
            var creationParams = new Dictionary<string, object>
            {
                {"Subject", message.Subject},
                {"Body", message.Body},
                {"DateOfCreation", DateTime.Now},
                {"Owner", userToGetMessage.Data},
                {"IsPinned", false},
                {"Publisher", publisher.Data},
            };
            
            // Stored as Permanent, unlike users and their options, and wrapped by the
            // notifications registry's factory rather than this registry's own.
            var toastMessageData =
                _objectManager.Create<ToastMessageData>(CoreObjectStorageType.Permanent, creationParams);
            return NotificationsModelRegistry.ModelObjectsFactory.CreateToastMessage(toastMessageData);
        }
    }
}
