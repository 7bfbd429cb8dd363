/*
 * Exposes the per-connection session service behind a stream-based API: each public method reads
 * its input from bytes or streams, acts on one shared SessionData and writes its reply into the
 * caller's output stream through SetResponse. InitializeConnection must run first, since nearly
 * every other method dereferences _sessionData. CreateSession, CreateUserDirectly or
 * CanCreateAnonymousSession then open that session on a database driver. One of the Login
 * overloads authenticates the user, and the remaining methods drive async operations, events,
 * uniqueness-error messages and storage administration. Dispose tears the SessionData down and
 * leaves the service without a session.
 */
namespace Welletec.Polynom.Api.Service.Implementations
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using Welletec.Polynom.Api.DataContract;
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Events;
    using Welletec.Polynom.Api.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Objects;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Api.Service.Internal.StorageTool;
    using Welletec.Polynom.Api.Service.Resources;
    using Welletec.Polynom.Common;
    using Welletec.Polynom.Common.Security;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
    using Welletec.Polynom.Engine.Orm.Interfaces;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
    using Welletec.Polynom.Engine.Concurrency;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.StorageService;
    using Welletec.Polynom.StorageService.DbService.Helpers;
    using Welletec.Polynom.Tools;
    using Welletec.Polynom.Tools.Config;
    using Welletec.Polynom.Tools.Extensions;
    using Welletec.Polynom.Tools.User;
    using Welletec.Polynom.Wrapper.EventLogRecords;
    using Welletec.Polynom.Wrapper.Security.Extensions.Model;
    using Resources = Welletec.Polynom.Api.Service.Resources;
    using StringResources = Welletec.Polynom.Api.Service.Resources.StringResources;
    using Welletec.Polynom.Wrapper.Common;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
    using Welletec.Polynom.Wrapper.Properties;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
    using Welletec.Polynom.Wrapper.Security;
    using Welletec.Polynom.Wrapper.Tickets;
    /// <summary>
    /// Holds one client connection's SessionData and the client info read at session creation, and
    /// implements the session API on them; several methods rely on state set by earlier calls, such
    /// as _clientConnectionInfo being set before any Login.
    /// </summary>
    internal class SessionServiceImpl : Welletec.Polynom.Api.Interfaces.ISessionApi, IDisposable
    {
        #region serialization helpers

        /// <summary>
        /// Serializes the reply into the caller's stream, then hands the same object back to the
        /// object manager for release. The null-conditionals let this run before a session exists
        /// or after Dispose. The stream is returned so each API method can end with a single
        /// return.
        /// </summary>
        private System.IO.MemoryStream SetResponse(object data, System.IO.MemoryStream outStream)
        {
            ApiDataSerializer.Write(data, outStream);
            _sessionData?.ObjectManager?.ReleaseData(data);
            return outStream;
        }

        /// <summary>
        /// Creates the SessionData only on the first call; later calls keep the existing session
        /// and its state and just send an empty reply.
        /// </summary>
        public MemoryStream InitializeConnection(int options, MemoryStream outStream)
        {
            if (_sessionData == null)
            {
                _sessionData = new SessionData(options);
            }
            return SetResponse(null, outStream);
        }

        #endregion
        #region service methods

        /// <summary>
        /// Turns a dead session into a typed fault carrying the localized session-ended text, so
        /// clients get a SessionDisconnectedFault rather than a generic error.
        /// </summary>
        public void CheckSessionIsAlive()
        {
            if (!_sessionData.IsAlive())
            {
                throw new Welletec.Polynom.Api.FaultException<SessionDisconnectedFault>(new SessionDisconnectedFault(Resources.ErrorStrings.SessionEnded), Resources.ErrorStrings.SessionEnded);
            }
        }

        /// <summary>
        /// In library mode the local configuration is used and no file is read; otherwise the
        /// storage configuration file must exist, and its path is put into the
        /// FileNotFoundException message.
        /// </summary>
        public IConfiguration GetConfiguration()
        {
            if (Common.Environment.PolynomIsLibrary)
            {
                return ConfigurationFactory.Local;
            }
            var path = Common.Environment.StorageConfigurationFileName;
            if (!System.IO.File.Exists(path))
            {
                throw new FileNotFoundException(String.Format(Resources.ErrorStrings.StorageConfigurationNotFound, path));
            }
            return ConfigurationFactory.Get(path);
        }

        /// <summary>
        /// Clears AuthorizationInfo on every storage before converting the configuration to bytes,
        /// so the definitions sent to the client carry none of it.
        /// </summary>
        public MemoryStream GetSessionDefinitions(MemoryStream outStream)
        {
            var configuration = GetConfiguration();
            foreach (var storageConfiguration in configuration.Storages)
            {
                storageConfiguration.AuthorizationInfo = null;
            }
            var data = configuration.ToByte();
            return SetResponse(data, outStream);
        }

        /// <summary>
        /// The driver comes from the definition's own configuration bytes when CustomConfiguration
        /// is set; otherwise the storage is found by DisplayName in the server configuration.
        /// </summary>
        public MemoryStream CreateSession(byte[] clientConnectionInfoBytes, byte[] sessionDefinitionBytes, int sessionOptions, MemoryStream outStream)
        {
            SessionDefinition sessionDefinition;
            using (var memoryStream = new MemoryStream(sessionDefinitionBytes))
            {
                sessionDefinition = (SessionDefinition)ApiDataSerializer.Read(memoryStream);
            }

            IDriver Database = sessionDefinition.CustomConfiguration != null ? SessionServiceImpl.CreateDriver(sessionDefinition.CustomConfiguration, sessionDefinition.DisplayName) :
                                                                               DatabaseServiceFactory.CreateDriver(GetStorageConfiguration(sessionDefinition).ToDatabaseConfiguration());

            // Stored in a field because the Login methods later read the process and machine names
            // from it when logging the session start.
            using (var memoryStream = new MemoryStream(clientConnectionInfoBytes))
            {
                _clientConnectionInfo = (ClientConnectionInfo)ApiDataSerializer.Read(memoryStream);
            }

            // The integer options are cast straight to SessionOptions, so the client must send
            // valid flag values.
            _sessionData.Open(Database, _clientConnectionInfo, (SessionOptions)sessionOptions);

            // The session gets a fresh object id from the global generator after Open and before
            // SessionImpl is created from the same SessionData.
            _sessionData.Identifier = new ApiObjectIdentifier(ObjectType.Session, GlobalServiceData.ObjectIdGenerator.GetNextObjectId((int)ObjectType.Session));

            var sessionImpl = SessionImpl.Create(_sessionData);
            var sessionData = sessionImpl.GetData(0);

            // The session's data is post-processed by the object manager before it is serialized
            // back to the client.
            var result = _sessionData.ObjectManager.PostprocessReturnValue(sessionData);

            return SetResponse(result, outStream);
        }

        /// <summary>
        /// Returns the PasswordHash info the security manager holds for the login, unchanged, as
        /// the reply.
        /// </summary>
        public MemoryStream GetPasswordHashInfo(string login, MemoryStream outStream)
        {
            ISecurityManager securityManager = _sessionData.ObjectManager.PropertiesModelRegistry.SecurityModelRegistry.SecurityManager;
            PasswordHash passwordHash = securityManager.GetPasswordHashInfo(login);

            return SetResponse(passwordHash, outStream);
        }

        /// <summary>
        /// With integrated security only the user name is passed to the security manager; otherwise
        /// the name and the client-supplied password hash are passed.
        /// </summary>
        public MemoryStream Login(UserAccount safeUserAccount, MemoryStream outStream)
        {
            ISecurityModelRegistry securityModelRegistry = _sessionData.ObjectManager.PropertiesModelRegistry.SecurityModelRegistry;
            ISecurityManager securityManager = securityModelRegistry.SecurityManager;

            if (safeUserAccount.IntegratedSecurity)
            {
                securityManager.Login(safeUserAccount.UserName);
            }
            else
            {
                securityManager.Login(safeUserAccount.UserName, safeUserAccount.PasswordHash);
            }

            // RoleId takes precedence over RoleName. If neither is given, SelectedRole is left as
            // it was.
            if (safeUserAccount.RoleId != Guid.Empty)
            {
                securityManager.SelectedRole = securityModelRegistry.GetRole(safeUserAccount.RoleId);
            }
            else if (!string.IsNullOrWhiteSpace(safeUserAccount.RoleName))
            {
                // The role name is matched case-insensitively with the invariant culture, so
                // "admins" matches "Admins". If no role matches, FirstOrDefault yields null and
                // SelectedRole becomes null.
                securityManager.SelectedRole = securityModelRegistry.AllRoles.FirstOrDefault(
                    role => String.Equals(role.Name, safeUserAccount.RoleName,
                        StringComparison.InvariantCultureIgnoreCase));
            }

            // Runs only after a login has succeeded, since any login exception propagates before
            // this line.
            LogSessionBeginning();

            return SetResponse(null, outStream);
        }

        /// <summary>
        /// Authenticates with an external access token instead of a user name and password, then
        /// records the session start like the other logins.
        /// </summary>
        public MemoryStream Login(string accessToken, MemoryStream outStream)
        {
            _sessionData.ObjectManager.PropertiesModelRegistry.SecurityModelRegistry.SecurityManager.LoginFromExternalAuthorization(accessToken);

            LogSessionBeginning();

            return SetResponse(null, outStream);
        }

        /// <summary>
        /// Logs in without credentials and records the session start; whether anonymous access is
        /// allowed is decided inside the security manager.
        /// </summary>
        public MemoryStream LoginAnonymous(MemoryStream outStream)
        {
            _sessionData.ObjectManager.PropertiesModelRegistry.SecurityModelRegistry.SecurityManager.LoginAnonymous();

            LogSessionBeginning();

            return SetResponse(null, outStream);
        }

        /// <summary>
        /// Finds the storage whose name equals the session definition's DisplayName in the
        /// configuration returned by GetConfiguration.
        /// </summary>
        private IStorageConfiguration GetStorageConfiguration(ISessionDefinition sessionDefinition)
        {
            return GetConfiguration().GetStorage(sessionDefinition.DisplayName);
        }
        /// <summary>
        /// Builds a driver from configuration bytes sent by the client. An empty storage name
        /// raises ArgumentNullException, and a name missing from those bytes raises
        /// ArgumentException.
        /// </summary>
        public static IDriver CreateDriver(byte[] configurationData, string storageName)
        {
            if (string.IsNullOrEmpty(storageName))
            {
                throw new ArgumentNullException(nameof(storageName));
            }
            var storageConfiguration = ConfigurationFactory.Get(configurationData).GetStorage(storageName);
            if (storageConfiguration == null)
            {
                throw new ArgumentException(nameof(storageName));
            }
            return DatabaseServiceFactory.CreateDriver(storageConfiguration.ToDatabaseConfiguration());
        }

        /// <summary>
        /// Opens the session the same way CreateSession does, but skips reading client info and
        /// logging in. It replies only with the security manager's CanLoginAnonymous result.
        /// </summary>
        public MemoryStream CanCreateAnonymousSession(byte[] sessionDefinitionBytes, int sessionOptionsInt, MemoryStream outStream)
        {
            SessionDefinition sessionDefinition;
            using (var memoryStream = new MemoryStream(sessionDefinitionBytes))
            {
                sessionDefinition = (SessionDefinition)ApiDataSerializer.Read(memoryStream);
            }

            IDriver Database = sessionDefinition.CustomConfiguration != null
                ? SessionServiceImpl.CreateDriver(sessionDefinition.CustomConfiguration, sessionDefinition.DisplayName)
                : DatabaseServiceFactory.CreateDriver(
                    GetStorageConfiguration(sessionDefinition).ToDatabaseConfiguration());

            // Uses whatever client info an earlier call stored, which is null if none has run on
            // this connection.
            _sessionData.Open(Database, _clientConnectionInfo, (SessionOptions)sessionOptionsInt);
            _sessionData.Identifier = new ApiObjectIdentifier(ObjectType.Session, GlobalServiceData.ObjectIdGenerator.GetNextObjectId((int)ObjectType.Session));

            var securityManager = _sessionData.ObjectManager.PropertiesModelRegistry.SecurityModelRegistry.SecurityManager;
            return SetResponse(securityManager.CanLoginAnonymous(), outStream);
        }

        /// <summary>
        /// Replaces the known client process names with localized module names for the
        /// session-start log entry; any other process name is logged unchanged, together with the
        /// machine name.
        /// </summary>
        private void LogSessionBeginning()
        {
            var clientName = _clientConnectionInfo.ProcessName;
            switch (clientName)
            {
                case "Polynom": clientName = StringResources.ModulePolynom; break;
                case "Administrator": clientName = StringResources.ModuleAdministrator; break;
                case "DataImport": clientName = StringResources.ModuleDataImport; break;
                case "ReferencesEditor": clientName = StringResources.ModuleReferencesEditor; break;
            }
            _sessionData.ObjectManager.EventLoggersSource.SessionLogger.LogSessionBeginning(clientName, _clientConnectionInfo.MachineName);
        }


        /// <summary>
        /// Overload that passes explicit login credentials to the driver factory, either Windows
        /// authorization or login and password.
        /// </summary>
        public static IDriver CreateDriver(byte[] configurationData, string storageName, string login, bool isWindowsAuthorization, string password)
        {
            if (string.IsNullOrEmpty(storageName))
            {
                throw new ArgumentNullException(nameof(storageName));
            }
            var storage = ConfigurationFactory.Get(configurationData).GetStorage(storageName);
            return DatabaseServiceFactory.CreateDriver(storage.ToDatabaseConfiguration(), login, isWindowsAuthorization, password);
        }

        /// <summary>
        /// Bootstraps an administrator account directly in storage. It opens a session with no
        /// options, starts an administration session, then in one transaction creates or updates
        /// the user, marks it administrator, logs in as it, writes an event record, ensures
        /// membership of the administrators role and commits.
        /// </summary>
        public MemoryStream CreateUserDirectly(byte[] clientConnectionInfoBytes, string login, bool isWindowsAuthorization, string password, byte[] sessionDefinitionBytes, string creatingUserLogin, bool creatingUserIsWindowsAuthorization, byte[] creatingUserPasswordHashBytes, MemoryStream outStream)
        {
            SessionDefinition sessionDefinition;
            using (var memoryStream = new MemoryStream(sessionDefinitionBytes))
            {
                sessionDefinition = (SessionDefinition)ApiDataSerializer.Read(memoryStream);
            }

            using (var memoryStream = new MemoryStream(clientConnectionInfoBytes))
            {
                _clientConnectionInfo = (ClientConnectionInfo)ApiDataSerializer.Read(memoryStream);
            }

            // The supplied credentials reach the driver only on the custom-configuration branch;
            // the server-configuration branch builds the driver from the stored configuration
            // alone.
            IDriver Database = sessionDefinition.CustomConfiguration != null ? SessionServiceImpl.CreateDriver(sessionDefinition.CustomConfiguration, sessionDefinition.DisplayName, login, isWindowsAuthorization, password) :
                                                                               DatabaseServiceFactory.CreateDriver(GetStorageConfiguration(sessionDefinition).ToDatabaseConfiguration());

            // A zero cast to the options enum, so the session is opened with no options set.
            _sessionData.Open(Database, _clientConnectionInfo, 0);

            IObjectSpace _objectSpace = _sessionData.ObjectSpace;

            _sessionData.Identifier = new ApiObjectIdentifier(ObjectType.Session, GlobalServiceData.ObjectIdGenerator.GetNextObjectId((int)ObjectType.Session));
            var sessionImpl = SessionImpl.Create(_sessionData);

            // Started on the object space before the transaction begins, so all the user and role
            // changes below run inside that administration session.
            _objectSpace.AccessControlManager.BeginAdministrationSession();

            var coreObjectManager = sessionImpl.CoreObjectManager;

            ISecurityModelRegistry securityModelRegistry = sessionImpl.ObjectManager.PropertiesModelRegistry.SecurityModelRegistry;

            var transaction = _objectSpace.BeginTransaction();
            try
            {
                IUser user;
                // Null when no user has this login; the branches below either create the user or
                // reuse the existing one.
                var creatingUserLoginUser = securityModelRegistry.GetUserByLogin(creatingUserLogin);
                if (!creatingUserIsWindowsAuthorization)
                {
                    PasswordHash passwordHash;
                    using (var memoryStream = new MemoryStream(creatingUserPasswordHashBytes))
                    {
                        // The creating user's password hash arrives serialized and is read before
                        // the branch, since both the create and the update paths need it.
                        passwordHash = (PasswordHash)ApiDataSerializer.Read(memoryStream);
                    }

                    if (creatingUserLoginUser == null)
                    {
                        user = securityModelRegistry.CreateUser(creatingUserLogin, passwordHash);
                        user.IsAdministrator = true;

                        // Logs in through the normal password path, rebuilding a PasswordHash from
                        // the user's stored salt, algorithm, iteration count and hash. The reply
                        // goes to a throwaway stream, and the log message is localized to the
                        // object manager's culture.
                        this.Login(new UserAccount() { UserName = user.Login, PasswordHash = new PasswordHash(user.PasswordSalt, (PasswordHashAlgorithmType)user.PasswordAlgorithm, user.PasswordIterationsCount){Hash = user.PasswordHash} }, new MemoryStream());
                        _sessionData.ObjectManager.EventLoggersSource.AddRecord(String.Format(Resources.EventLogStrings.ResourceManager.GetString("EventLog_CreateUserDirectly", _sessionData.ObjectManager.CurrentCultureInfo), user.Login), EventRecordTypes.Event);
                    }
                    else
                    {
                        // An existing login is not rejected: its password is overwritten with the
                        // supplied hash and it is promoted to administrator.
                        creatingUserLoginUser.SetPassword(passwordHash);
                        user = creatingUserLoginUser;
                        user.IsAdministrator = true;

                        this.Login(new UserAccount() { UserName = user.Login, PasswordHash = new PasswordHash(user.PasswordSalt, (PasswordHashAlgorithmType)user.PasswordAlgorithm, user.PasswordIterationsCount) { Hash = user.PasswordHash } }, new MemoryStream());
                        _sessionData.ObjectManager.EventLoggersSource.AddRecord(String.Format(Resources.EventLogStrings.ResourceManager.GetString("EventLog_CreateUserDirectly", _sessionData.ObjectManager.CurrentCultureInfo), user.Login), EventRecordTypes.Event);
                    }
                }
                else
                {
                    // Windows users get no password: the existing user is reused, or a new one is
                    // created from the login alone, and the login uses integrated security.
                    user = creatingUserLoginUser ?? securityModelRegistry.CreateUser(creatingUserLogin);
                    user.IsAdministrator = true;

                    this.Login(new UserAccount() { IntegratedSecurity = true, UserName = user.Login }, new MemoryStream());
                    // The creation event is written only when a new Windows user was made, whereas
                    // the password branches write it in both cases.
                    if (creatingUserLoginUser == null)
                    {
                        _sessionData.ObjectManager.EventLoggersSource.AddRecord(String.Format(Resources.EventLogStrings.ResourceManager.GetString("EventLog_CreateUserDirectly", _sessionData.ObjectManager.CurrentCultureInfo), user.Login), EventRecordTypes.Event);
                    }
                }

                // Adds the user to the administrators role only when none of its roles is that
                // role, so an existing member is not added twice.
                if (user.AllRoles.All(r => r != securityModelRegistry.AdministratorsRole))
                {
                    securityModelRegistry.AdministratorsRole.AddUser(user);
                }

                // Committed before the reply is written, so the reply is sent only after the user
                // and role changes are stored.
                transaction.Commit();

                return SetResponse(null, outStream);
            }
            catch (Exception e)
            {
                // Any failure in the transaction is written to the console, rolled back and
                // rethrown to the caller, and the transaction is disposed in finally.
                Console.WriteLine(e);
                transaction.Rollback();
                throw;
            }
            finally
            {
                transaction?.Dispose();
            }
        }
        /// <summary>
        /// Writes an empty reply only; the session itself stays open until Dispose.
        /// </summary>
        public MemoryStream CloseConnection(MemoryStream outStream)
        {
            return SetResponse(null, outStream);
        }

        #region AsyncOperations

        /// <summary>
        /// Reads the operation's input object from the request stream and replies with the id the
        /// object manager assigns to the started operation; that id is later passed to
        /// ResumeSyncOverAsyncOperation.
        /// </summary>
        public MemoryStream CreateAndStartSyncOverAsyncOperation(MemoryStream inStream, MemoryStream outStream)
        {
            #region input data
            ApiObjectData input = (ApiObjectData)ApiDataSerializer.Read(inStream);
            var operationId = _sessionData.ObjectManager.CreateAndStartSyncOverAsyncOperation(input);
            return SetResponse(operationId, outStream);
            #endregion
        }

        /// <summary>
        /// Replies with the object manager's ApiResponse for the given operation id.
        /// </summary>
        public MemoryStream ResumeSyncOverAsyncOperation(ApiObjectIdentifier operationId, MemoryStream outStream)
        {
            ApiResponse response = _sessionData.ObjectManager.ResumeSyncOverAsyncOperation(operationId);
            return SetResponse(response, outStream);
        }

        /// <summary>
        /// A dead session returns null instead of a stream, unlike CheckSessionIsAlive, which
        /// throws. Otherwise both event queues are drained, callback events are merged with
        /// broadcast events through UnionEvents, and the result is wrapped in an OK response.
        /// </summary>
        public MemoryStream GetServiceEvents(MemoryStream outStream)
        {
            if (!_sessionData.IsAlive())
            {
                return null;
            }
            IReadOnlyList<ApiEvent> broadcastEvents = _sessionData.ObjectManager.DequeueBroadcastEvents();
            IReadOnlyList<ApiEvent> combinedEvents = ApiEvent.UnionEvents(_sessionData.ObjectManager.DequeueCallbackEvents(), broadcastEvents);
            ApiResponse response = new ApiResponse(ApiResponse.StateOk, combinedEvents);
            return SetResponse(response, outStream);
        }

        /// <summary>
        /// Lets the client fetch an operation's failure. If the operation holds an exception, a
        /// warning naming the owner id (Guid.Empty when unavailable) is logged and the exception is
        /// thrown to the caller. The operation is released in finally whether or not it threw, and
        /// an unknown id gives an empty reply.
        /// </summary>
        public MemoryStream RaiseAsyncOperationError(ApiObjectIdentifier operationId, MemoryStream outStream)
        {
            Operations.AsyncOperationImpl operation = _sessionData.ObjectManager.GetAsyncOperationImpl(operationId);
            if (operation != null)
            {
                try
                {
                    Exception getError = operation.Exception;
                    if (getError != null)
                    {
                        GlobalServiceData.LogWarn($"ObjectSpace {_sessionData.ObjectManager.CoreObjectManager?.Owner?.Id ?? Guid.Empty} will throw exception");
                        throw getError;
                    }
                }
                finally
                {
                    operation.Release();
                }
            }
            return SetResponse(null, outStream);
        }

        /// <summary>
        /// Reads the list of API object ids the client has released and drops their
        /// implementations; it does nothing once the session is gone.
        /// </summary>
        public MemoryStream ReleaseApiObjects(MemoryStream releasedIdBytes, MemoryStream outStream)
        {
            IReadOnlyList<ApiObjectIdentifier> releasedIdList = (IReadOnlyList<ApiObjectIdentifier>)ApiDataSerializer.Read(releasedIdBytes);
            _sessionData?.ObjectManager?.RemoveObjectImpls(releasedIdList);
            return SetResponse(null, outStream);
        }

        /// <summary>
        /// Starts an operation created earlier, identified by the id given to the client.
        /// </summary>
        public MemoryStream StartAsyncOperation(ApiObjectIdentifier operationId, MemoryStream outStream)
        {
            _sessionData.ObjectManager.StartAsyncOperation(operationId);
            return SetResponse(null, outStream);
        }

        /// <summary>
        /// An unknown operation id is ignored instead of raising an error.
        /// </summary>
        public MemoryStream AbortAsyncOperation(ApiObjectIdentifier operationId, MemoryStream outStream)
        {
            _sessionData.ObjectManager.GetAsyncOperationImpl(operationId)?.Abort();
            return SetResponse(null, outStream);
        }
        #endregion

        #endregion

        #region IDisposable

        /// <summary>
        /// Guards Dispose so repeated calls dispose SessionData only once.
        /// </summary>
        private bool _disposed = false;

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            // After this, SetResponse skips releasing data, GetSessionId returns Guid.Empty, and
            // members that use _sessionData without null checks throw.
            _sessionData?.Dispose();
            _sessionData = null;
            GC.SuppressFinalize(this);
        }

        #endregion

        #region properties

        private Api.Service.Internal.SessionData _sessionData;

        /// <summary>
        /// Throws when no session exists, while GetSessionId below returns Guid.Empty in that case.
        /// </summary>
        public Guid Id => _sessionData.Id;

        public Guid GetSessionId()
        {
            return _sessionData?.Id ?? Guid.Empty;
        }

        private ClientConnectionInfo _clientConnectionInfo;

        /// <summary>
        /// Builds a core identifier from the type and object ids and asks the contracts package
        /// registry for its property source; null if any link in the chain is missing.
        /// </summary>
        public Wrapper.Properties.Extensions.Model.Contracts.IContractPropertySource GetContractPropertySourceName(short typeId, int objectId)
        {
            return _sessionData?.ObjectManager?.PropertiesModelRegistry?.ContractsPackageRegistry?.GetContractPropertySource(CoreObjectIdentifier.Create(typeId, objectId));
        }

        /// <summary>
        /// The key values of a uniqueness violation, read from the storage's detail text
        /// "Key (a, b)=(1, 2) already exists.".
        /// </summary>
        private static string[] UniquenessValues(string detail)
        {
            // Trace: for "Key (a, b)=(1, 2) already exists." the ")=(" is found at 9 and the last
            // ')' at 16, so the substring starts at 12 with length 16-9-3=4, giving "1, 2", which
            // splits into ["1", "2"].
            var start = detail?.IndexOf(")=(", StringComparison.Ordinal) ?? -1;
            // Text without ")=(", or a null detail, yields a one-element array holding the text or
            // an empty string.
            if (start < 0)
                return [detail ?? string.Empty];
            var end = detail.LastIndexOf(')');
            return detail.Substring(start + 3, Math.Max(0, end - start - 3)).Split(", ");
        }

        /// <summary>
        /// Maps a storage uniqueness violation to a localized message for the user. The exception's
        /// class is compared with each known data class in turn, and the first match sets the
        /// message and returns true. It returns false with a null message when no session exists or
        /// no case matches.
        /// </summary>
        public bool ProcessUniquenessException(Engine.Core.Exceptions.UniquenessWriteCoreException uniquenessWriteCoreException, out string message)
        {
            message = null;

            var coreObjectManager = _sessionData?.CoreObjectManager;
            if (coreObjectManager == null)
            {
                return false;
            }

            var uniquenessExceptionClass = uniquenessWriteCoreException.Class;

            if (Equals(uniquenessExceptionClass, UniqueContractPropertyValueData.RunTimeClass()))
            {
                // For contract property values the key holds the object type id at position 3 and
                // the object id at position 2; both are parsed from the same detail text.
                short objectTypeId = short.Parse(UniquenessValues(uniquenessWriteCoreException.Value)[3]);
                int objectId = int.Parse(UniquenessValues(uniquenessWriteCoreException.Value)[2]);
                var contractPropertySourceName = GetContractPropertySourceName(objectTypeId, objectId);
                // A table column gets a message naming the column and its contract; any other
                // source gets the property message, whose display name may be null.
                if (contractPropertySourceName is Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyDefinitionColumn tablePropertyDefinitionColumn)
                {
                    var propertyName = tablePropertyDefinitionColumn.DisplayName;
                    var contractName = tablePropertyDefinitionColumn.Contract.Name;
                    message = string.Format(Resources.ErrorStrings.ColumnValueUniquenessViolation, propertyName, contractName);
                }
                else
                {
                    var contractPropertyName = contractPropertySourceName?.DisplayName;
                    message = string.Format(Resources.ErrorStrings.PropertyValueUniquenessViolation, contractPropertyName);
                }
                return true;
            }

            // Ticket violations count only when the members include the ticket's
            // AttributeNumber_H1 attribute; a uniqueness error on other ticket members falls
            // through.
            if (Equals(uniquenessExceptionClass, TicketData.RunTimeClass()) && uniquenessWriteCoreException.Members.Contains(TicketData.AttributeNumber_H1))
            {
                message = Resources.ErrorStrings.DuplicateRequestNumberNotAllowed;
                return true;
            }

            var serialNumbersExceptionClass = SerialNumbersData.RunTimeClass();
            if (Equals(uniquenessExceptionClass, serialNumbersExceptionClass))
            {
                var numberDisplayName = string.Empty;
                var serialNumbersPackageRegistry = _sessionData.ObjectManager.PropertiesModelRegistry.SerialNumbersPackageRegistry;
                // The number kinds are checked in the order Vault, Reference, Catalog, Group, and
                // the first one found among the members supplies the display name. If none is
                // found, the message is formatted with an empty name.
                if (uniquenessWriteCoreException.Members.Contains(serialNumbersExceptionClass["VaultNumber"]))
                {
                    numberDisplayName = serialNumbersPackageRegistry.GetNumberDisplayName(SerialNumberFlags.Vault);
                }
                else if (uniquenessWriteCoreException.Members.Contains(serialNumbersExceptionClass["ReferenceNumber"]))
                {
                    numberDisplayName = serialNumbersPackageRegistry.GetNumberDisplayName(SerialNumberFlags.Reference);
                }
                else if (uniquenessWriteCoreException.Members.Contains(serialNumbersExceptionClass["CatalogNumber"]))
                {
                    numberDisplayName = serialNumbersPackageRegistry.GetNumberDisplayName(SerialNumberFlags.Catalog);
                }
                else if (uniquenessWriteCoreException.Members.Contains(serialNumbersExceptionClass["GroupNumber"]))
                {
                    numberDisplayName = serialNumbersPackageRegistry.GetNumberDisplayName(SerialNumberFlags.Group);
                }

                message = string.Format(Resources.ErrorStrings.UniqueNumberViolationInContext, numberDisplayName);
                return true;
            }

            if (Equals(uniquenessExceptionClass, StringAttributeData.RunTimeClass()))
            {
                // Takes the first key value and keeps only the text before '['; for example,
                // "Abc[2]" gives "Abc", which is put into the attribute message.
                var textValueStringsIndexerClassName = UniquenessValues(uniquenessWriteCoreException.Value)[0].Split('[').FirstOrDefault();
                message = string.Format(Resources.ErrorStrings.AttributeUniquenessViolation, textValueStringsIndexerClassName);
                return true;
            }

            // A violation on any of the four enum item kinds (bool, double, int, string) maps to
            // the same enum description message.
            var enumClasses = new IRunTimeClass[]
            {
                Wrapper.Properties.EnumBoolItemData.RunTimeClass(), Wrapper.Properties.EnumDoubleItemData.RunTimeClass(), 
                Wrapper.Properties.EnumIntItemData.RunTimeClass(), Wrapper.Properties.EnumStringItemData.RunTimeClass()
            };

            if (enumClasses.Contains(uniquenessWriteCoreException.Class))
            {
                message = Resources.ErrorStrings.EnumDescriptionUniquenessViolation;
                return true;
            }

            var userDataExceptionClass = UserData.RunTimeClass();
            // A user violation maps to the username message only when the Login member is
            // involved.
            if (Equals(uniquenessExceptionClass, userDataExceptionClass) && uniquenessWriteCoreException.Members.Contains(userDataExceptionClass["Login"]))
            {
                message = Resources.ErrorStrings.UsernameUniquenessViolation;
                return true;
            }

            return false;
        }
        #endregion

        #region addon methods
        /// <summary>
        /// Builds the storage tool from the first storage in the supplied configuration bytes; an
        /// empty storage list makes First throw. The storage tool methods below all need this call
        /// first.
        /// </summary>
        public MemoryStream CreateStorageTool(byte[] configurationBytes, MemoryStream outStream)
        {
            var storageConfiguration = ConfigurationFactory.Get(configurationBytes).Storages.First();
            _sessionData.StorageTool = new StorageToolData(storageConfiguration);
            return SetResponse(null, outStream);
        }

        public MemoryStream DropSchema(string schemaName, MemoryStream outStream)
        {
            // Does nothing when no storage tool has been created, while the methods below that use
            // StorageTool without a null check throw in that case.
            _sessionData.StorageTool?.DropSchema(schemaName);
            return SetResponse(null, outStream);
        }

        public MemoryStream DisposeStorageTool(MemoryStream outStream)
        {
            // Null-safe at both levels, so it can be called without a session or a storage tool.
            _sessionData?.StorageTool?.Dispose();
            return SetResponse(null, outStream);
        }

        public MemoryStream MakeStorageToolOperation(string operationType, MemoryStream outStream)
        {
            // The operation is named by a string that is passed straight to the tool, and the
            // tool's result is returned as the reply.
            var result = _sessionData.StorageTool.MakeOperation(operationType);
            return SetResponse(result, outStream);
        }

        public MemoryStream ClearStorage(MemoryStream outStream)
        {
            _sessionData.StorageTool.ClearStorage();
            return SetResponse(null, outStream);
        }

        public MemoryStream CreateStorage(MemoryStream outStream)
        {
            _sessionData.StorageTool.CreateStorage();
            return SetResponse(null, outStream);
        }

        public MemoryStream DeleteStorage(MemoryStream outStream)
        {
            _sessionData.StorageTool.DeleteStorage();
            return SetResponse(null, outStream);
        }

        public MemoryStream DeleteAllSessions(MemoryStream outStream)
        {
            _sessionData.StorageTool.DeleteAllSessions();
            return SetResponse(null, outStream);
        }

        public MemoryStream ClearData(MemoryStream outStream)
        {
            _sessionData.StorageTool.ClearData();
            return SetResponse(null, outStream);
        }

        public MemoryStream CreateBlankDatabase(byte[] databaseServiceFieldsRecordsArray, MemoryStream outStream)
        {
            // The records arrive as UTF-8 JSON bytes and are read with System.Text.Json before the
            // blank database is created from them.
            var databaseServiceFieldsRecords = System.Text.Json.JsonSerializer.Deserialize<DatabaseServiceFieldsRecords>(databaseServiceFieldsRecordsArray);
            _sessionData.StorageTool.CreateBlankDatabase(databaseServiceFieldsRecords);
            return SetResponse(null, outStream);
        }

        /// <summary>
        /// Overload that creates the blank database without any service field records.
        /// </summary>
        public MemoryStream CreateBlankDatabase(MemoryStream outStream)
        {
            _sessionData.StorageTool.CreateBlankDatabase();
            return SetResponse(null, outStream);
        }
        #endregion
    }
}
