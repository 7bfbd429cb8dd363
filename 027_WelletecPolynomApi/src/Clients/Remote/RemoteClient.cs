/*
 * Forwards each session API call to a remote service over a pool of RPC connections. Every public
 * operation takes a pooled connection (opening a new one when the pool is empty and fewer
 * connections exist than the processor count), writes the operation header, its payload and the
 * same header again into that connection's stream, sends the package, blocks for the response and
 * returns a copy of it. The connection is then given back: it is dropped if it reports itself
 * disconnected, otherwise its keep-alive deadline is refreshed. A timer handler disposes idle
 * connections past that deadline. Failures are logged, reported once through Faulted and rethrown;
 * Dispose closes every connection and raises Closed once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Welletec.Polynom.Api.Interfaces;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Common.Starter;
using Welletec.Polynom.Common.Threads;
using Welletec.Polynom.Remote.Client;
using Welletec.Polynom.Tools.User;
using ApiEnvironment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Api.Clients.Remote {
    /// <summary>
    /// The dictionary of all connections doubles as the lock object for pool bookkeeping, so every
    /// read or change of that dictionary happens while holding it; the idle pool is a separate
    /// collection that connections move in and out of as they are taken and released.
    /// </summary>
    internal class RemoteClient : ISessionApi, IDisposable, IChannelEvents {
        /// <summary>
        /// Supplies the raw RPC clients that CreateApiRpcClientAsync wraps and connects.
        /// </summary>
        private readonly RpcClientFactory _rpcClientFactory;
        /// <summary>
        /// Pause in milliseconds that WaitVpnImitationPause applies before each connection is
        /// taken; zero or a negative value means no pause.
        /// </summary>
        private readonly int _sleepDuration;
        /// <summary>
        /// Timer whose Fired event runs CleanUpRpcClients; Dispose disposes it before it disposes
        /// the connections.
        /// </summary>
        private readonly FireStarter _timer;
        /// <summary>
        /// Every open connection, idle or in use, mapped to the UTC time after which it may be
        /// closed if it is idle. Its Count is what TakeRpcClient compares with the processor count
        /// before opening another connection.
        /// </summary>
        private readonly Dictionary<ApiRpcClient, DateTime> _allRpcClients = new Dictionary<ApiRpcClient, DateTime>();

        /// <summary>
        /// Idle connections ready for reuse, backed by a ManagedStack. A connection sits here only
        /// between ReleaseRpcClient and the next take; while in use it is only in the dictionary,
        /// which is how CleanUpRpcClients tells busy connections from idle ones.
        /// </summary>
        private readonly ManagedBlockingCollection<ApiRpcClient> _rpcClients = new ManagedBlockingCollection<ApiRpcClient>(new ManagedStack<ApiRpcClient>());

        /// <summary>
        /// Set by OnClosed so that Closed is raised at most once.
        /// </summary>
        private bool _closed;
        /// <summary>
        /// True from a successful InitializeConnection until the next CloseConnection, which is the
        /// only reader of this flag.
        /// </summary>
        private bool _connected;
        /// <summary>
        /// Makes every Dispose call after the first a no-op.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Set by the first OnFaulted, so Faulted is raised only for the first failure; later
        /// failures are still logged and rethrown.
        /// </summary>
        private bool _faulted;

        /// <summary>
        /// How long a connection may stay open after it was last taken or released; 30 seconds
        /// unless the constructor finds a keepAlive runtime option.
        /// </summary>
        private readonly TimeSpan _keepAliveTime = TimeSpan.FromSeconds(30);

        #region public .ctor

        /// <summary>
        /// Gives the client a fresh Id that every pooled connection presents when it connects. No
        /// connection is opened here; the first operation opens one through TakeRpcClient.
        /// </summary>
        public RemoteClient(RpcClientFactory rpcClientFactory) {
            Id = Guid.NewGuid();
            _rpcClientFactory = rpcClientFactory;
            _sleepDuration = ApiEnvironment.SleepDuration;

            // The keepAlive option is read as whole seconds: "45" gives a 45-second idle lifetime,
            // while a missing or non-integer value keeps the 30-second default.
            if (ApiEnvironment.GetRuntimeOptions().TryGetValue("keepAlive", out string keepAlive) && int.TryParse(keepAlive, out int keepAliveSeconds)) {
                _keepAliveTime = TimeSpan.FromSeconds(keepAliveSeconds);
            }

            // The cleanup handler is attached as soon as the timer exists, so idle connections can
            // expire from its first firing on.
            _timer = new FireStarter(TimeSpan.FromSeconds(1), true);
            _timer.Fired += CleanUpRpcClients;
        }

        #endregion

        #region public and explicit methods

        public event EventHandler Closed;

        public event EventHandler Faulted;

        /// <summary>
        /// Tears down the timer and every connection, then raises Closed. Errors during teardown
        /// are logged instead of thrown.
        /// </summary>
        public void Dispose() {
            if (_disposed) {
                return;
            }

            _disposed = true;

            try {
                _timer?.Dispose();

                // Holding the lock keeps TakeRpcClient and CleanUpRpcClients from changing the
                // dictionary while its keys are disposed in parallel; a failure disposing one
                // connection is swallowed so the rest are still disposed.
                lock (_allRpcClients) {
                    Parallel.ForEach(
                        _allRpcClients.Keys,
                        rpcClient => {
                            try {
                                rpcClient.Dispose();
                            }
                            catch (Exception) {
                                // ignore
                            }
                        });

                    _allRpcClients.Clear();
                }
            }
            catch (Exception e) {
                GlobalClientData.LogError(e);
            }

            // Called outside the try block, so Closed is raised even when a teardown error was
            // logged above.
            OnClosed();
        }

        // ********************** global operations ****************************

        public MemoryStream InitializeConnection(int options, MemoryStream outStream)
        {
            // Every operation in this class has this shape: take a connection, build the request
            // in its stream, send it, block for the reply and give the connection back in the
            // finally block. Because of that finally, a connection returns to the pool, or is
            // dropped if disconnected, whether or not the exchange succeeded.
            try {
                var rpcClient = TakeRpcClient();
                try {
                    // The request is built in the stream the connection hands out, which
                    // WritePackage then sends.
                    outStream = rpcClient.GetStream();

                    // The header opens the request and is written again after the payload, so the
                    // payload sits between two identical headers; every operation below brackets
                    // its request the same way.
                    outStream.WriteClientHeader(RemoteOperation.InitializeConnection);

                    // leaveOpen is true so disposing the writer flushes the options value into the
                    // stream without closing it; the int goes out as four little-endian bytes
                    // before the closing header.
                    using (var binaryWriter = new BinaryWriter(outStream, Encoding.UTF8, true)) {
                        binaryWriter.Write(options);
                    }

                    outStream.WriteClientHeader(RemoteOperation.InitializeConnection);
                    rpcClient.WritePackage();

                    // RunSync blocks the calling thread until the reply package has been read.
                    var responceStream = AsyncHelpers.RunSync(() => rpcClient.ReadPackage());

                    // Set only after a reply was read, so a failed initialization leaves
                    // CloseConnection returning null without contacting the service.
                    _connected = true;
                    return CloneMemoryStream(responceStream);
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception exception) {
                // Any exception, whether from taking a connection, writing the request or reading
                // the reply, is logged, reported through Faulted (only the first time for this
                // instance) and rethrown unchanged to the caller.
                GlobalClientData.LogError(exception);
                OnFaulted(exception);
                throw;
            }
        }

        /// <summary>
        /// Returns null without contacting the service unless an InitializeConnection call has
        /// succeeded since the last close.
        /// </summary>
        public MemoryStream CloseConnection(MemoryStream outStream) {
            if (!_connected) {
                return null;
            }

            // The flag is cleared before the request is sent, so even if this close fails, a
            // second call returns null instead of trying again.
            _connected = false;
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    // This request carries no payload; it consists of the two headers only.
                    outStream.WriteClientHeader(RemoteOperation.CloseConnection);

                    outStream.WriteClientHeader(RemoteOperation.CloseConnection);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception e) {
                GlobalClientData.LogError(e);
                OnFaulted(e);
                throw;
            }
        }

        /// <summary>
        /// Header-only request; the reply bytes are returned as a fresh copy.
        /// </summary>
        public MemoryStream GetSessionDefinitions(MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.GetSessionDefinitions);

                    outStream.WriteClientHeader(RemoteOperation.GetSessionDefinitions);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception e) {
                GlobalClientData.LogError(e);
                OnFaulted(e);
                throw;
            }
        }

        /// <summary>
        /// Sends the session options followed by the two byte blocks.
        /// </summary>
        public MemoryStream CreateSession(byte[] clientConnectionInfoBytes, byte[] sessionDefinitionBytes, int sessionOptions, MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.CreateSession);

                    // The field order here (options, then connection info, then definition)
                    // differs from the parameter order and is the order the receiving side has to
                    // read.
                    using (var binaryWriter = new BinaryWriter(outStream, Encoding.UTF8, true)) {
                        binaryWriter.Write(sessionOptions);
                        binaryWriter.SafeWriteBytes(clientConnectionInfoBytes);
                        binaryWriter.SafeWriteBytes(sessionDefinitionBytes);
                    }

                    outStream.WriteClientHeader(RemoteOperation.CreateSession);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception exception) {
                GlobalClientData.LogError(exception);
                OnFaulted(exception);
                throw;
            }
        }

        /// <summary>
        /// The login string is the only payload field.
        /// </summary>
        public MemoryStream GetPasswordHashInfo(string login, MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.GetPasswordHashInfo);

                    using (var binaryWriter = new BinaryWriter(outStream, Encoding.UTF8, true)) {
                        binaryWriter.SafeWriteString(login);
                    }

                    outStream.WriteClientHeader(RemoteOperation.GetPasswordHashInfo);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception exception) {
                GlobalClientData.LogError(exception);
                OnFaulted(exception);
                throw;
            }
        }

        /// <summary>
        /// Sends the account as an XML string rather than as binary fields.
        /// </summary>
        public MemoryStream Login(UserAccount safeUserAccount, MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    // A new XmlSerializer for UserAccount is built on every call; the resulting
                    // XML text is what SafeWriteString writes.
                    var dataContractSerializer = new XmlSerializer(typeof(UserAccount));
                    string userAccountAsXmlString;

                    using (var stringWriter = new StringWriter()) {
                        dataContractSerializer.Serialize(stringWriter, safeUserAccount);
                        userAccountAsXmlString = stringWriter.ToString();
                    }

                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.Login);

                    using (var binaryWriter = new BinaryWriter(outStream, Encoding.UTF8, true)) {
                        binaryWriter.SafeWriteString(userAccountAsXmlString);
                    }

                    outStream.WriteClientHeader(RemoteOperation.Login);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception exception) {
                GlobalClientData.LogError(exception);
                OnFaulted(exception);
                throw;
            }
        }

        /// <summary>
        /// Uses the LoginByAccessToken header, which is what separates this request from the
        /// account-based Login overload.
        /// </summary>
        public MemoryStream Login(string accessToken, MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    // The token is serialized as an XML string element, so the payload is that XML
                    // text rather than the bare token.
                    var dataContractSerializer = new XmlSerializer(typeof(string));
                    string accessTokenAsXmlString;

                    using (var stringWriter = new StringWriter()) {
                        dataContractSerializer.Serialize(stringWriter, accessToken);
                        accessTokenAsXmlString = stringWriter.ToString();
                    }

                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.LoginByAccessToken);

                    using (var binaryWriter = new BinaryWriter(outStream, Encoding.UTF8, true)) {
                        binaryWriter.SafeWriteString(accessTokenAsXmlString);
                    }

                    outStream.WriteClientHeader(RemoteOperation.LoginByAccessToken);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception exception) {
                GlobalClientData.LogError(exception);
                OnFaulted(exception);
                throw;
            }
        }

        /// <summary>
        /// Header-only request.
        /// </summary>
        public MemoryStream LoginAnonymous(MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.LoginAnonymous);

                    outStream.WriteClientHeader(RemoteOperation.LoginAnonymous);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception e) {
                GlobalClientData.LogError(e);
                OnFaulted(e);
                throw;
            }
        }

        /// <summary>
        /// Same layout as CreateSession without the connection info: the options int first, then
        /// the definition bytes.
        /// </summary>
        public MemoryStream CanCreateAnonymousSession(byte[] sessionDefinitionBytes, int sessionOptions, MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.CanCreateAnonymousSession);

                    using (var binaryWriter = new BinaryWriter(outStream, Encoding.UTF8, true)) {
                        binaryWriter.Write(sessionOptions);
                        binaryWriter.SafeWriteBytes(sessionDefinitionBytes);
                    }

                    outStream.WriteClientHeader(RemoteOperation.CanCreateAnonymousSession);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception exception) {
                GlobalClientData.LogError(exception);
                OnFaulted(exception);
                throw;
            }
        }

        /// <summary>
        /// Sends the new user's credentials together with the credentials of the user creating it.
        /// </summary>
        public MemoryStream CreateUserDirectly(byte[] clientConnectionInfoBytes, string login, bool isWindowsAuthorization, string password, byte[] sessionDefinitionBytes, string creatingUserLogin, bool creatingUserIsWindowsAuthorization, byte[] creatingUserPasswordHashBytes, MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.CreateUserDirectly);

                    // Written in a different order from the parameters: the three strings and two
                    // flags come first, the three byte blocks last. The reading side depends on
                    // exactly this order, so any change has to be made on both ends.
                    using (var binaryWriter = new BinaryWriter(outStream, Encoding.UTF8, true)) {
                        binaryWriter.SafeWriteString(login);
                        binaryWriter.Write(isWindowsAuthorization);
                        binaryWriter.SafeWriteString(password);
                        binaryWriter.SafeWriteString(creatingUserLogin);
                        binaryWriter.Write(creatingUserIsWindowsAuthorization);
                        binaryWriter.SafeWriteBytes(clientConnectionInfoBytes);
                        binaryWriter.SafeWriteBytes(sessionDefinitionBytes);
                        binaryWriter.SafeWriteBytes(creatingUserPasswordHashBytes);
                    }

                    outStream.WriteClientHeader(RemoteOperation.CreateUserDirectly);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception exception) {
                GlobalClientData.LogError(exception);
                OnFaulted(exception);
                throw;
            }
        }

        /// <summary>
        /// Forwards identifier bytes that the caller has already serialized.
        /// </summary>
        public MemoryStream ReleaseApiObjects(MemoryStream releasedIdBytes, MemoryStream outStream)
        {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.ReleaseApiObjects);
                    // GetBuffer with Length copies from offset 0 up to Length no matter where the
                    // caller's Position is; GetBuffer throws UnauthorizedAccessException for a
                    // stream built over an array without an exposed buffer.
                    outStream.Write(releasedIdBytes.GetBuffer(), 0, (int)releasedIdBytes.Length);

                    outStream.WriteClientHeader(RemoteOperation.ReleaseApiObjects);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception e) {
                GlobalClientData.LogError(e);
                OnFaulted(e);
                throw;
            }
        }

        /// <summary>
        /// Header-only request.
        /// </summary>
        public MemoryStream GetServiceEvents(MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.GetServiceEvents);

                    outStream.WriteClientHeader(RemoteOperation.GetServiceEvents);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception e) {
                GlobalClientData.LogError(e);
                OnFaulted(e);
                throw;
            }
        }

        //  AsyncOperation

        public MemoryStream RaiseAsyncOperationError(ApiObjectIdentifier operationId, MemoryStream outStream) {
            // The operation identifier is the only payload field; StartAsyncOperation,
            // AbortAsyncOperation and ResumeSyncOverAsyncOperation send the same layout under
            // their own headers.
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.RaiseAsyncOperationError);

                    using (var binaryWriter = new BinaryWriter(outStream, Encoding.UTF8, true)) {
                        binaryWriter.SafeWriteIdentifier(operationId);
                    }

                    outStream.WriteClientHeader(RemoteOperation.RaiseAsyncOperationError);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception exception) {
                GlobalClientData.LogError(exception);
                OnFaulted(exception);
                throw;
            }
        }


        /// <summary>
        /// Same identifier-only payload as RaiseAsyncOperationError, sent under a different header.
        /// </summary>
        public MemoryStream StartAsyncOperation(ApiObjectIdentifier operationId, MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.StartAsyncOperation);

                    using (var binaryWriter = new BinaryWriter(outStream, Encoding.UTF8, true)) {
                        binaryWriter.SafeWriteIdentifier(operationId);
                    }

                    outStream.WriteClientHeader(RemoteOperation.StartAsyncOperation);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception exception) {
                GlobalClientData.LogError(exception);
                OnFaulted(exception);
                throw;
            }
        }

        /// <summary>
        /// Same identifier-only payload, sent under the abort header.
        /// </summary>
        public MemoryStream AbortAsyncOperation(ApiObjectIdentifier operationId, MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.AbortAsyncOperation);

                    using (var binaryWriter = new BinaryWriter(outStream, Encoding.UTF8, true)) {
                        binaryWriter.SafeWriteIdentifier(operationId);
                    }

                    outStream.WriteClientHeader(RemoteOperation.AbortAsyncOperation);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception exception) {
                GlobalClientData.LogError(exception);
                OnFaulted(exception);
                throw;
            }
        }


        /// <summary>
        /// Like ReleaseApiObjects, copies the caller's pre-serialized bytes verbatim from offset 0
        /// to Length, here between the two CreateAndStartSyncOverAsyncOperation headers.
        /// </summary>
        public MemoryStream CreateAndStartSyncOverAsyncOperation(MemoryStream inStream, MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.CreateAndStartSyncOverAsyncOperation);
                    outStream.Write(inStream.GetBuffer(), 0, (int)inStream.Length);
                    outStream.WriteClientHeader(RemoteOperation.CreateAndStartSyncOverAsyncOperation);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception e) {
                GlobalClientData.LogError(e);
                OnFaulted(e);
                throw;
            }
        }

        /// <summary>
        /// Identifier-only payload, sent under the resume header.
        /// </summary>
        public MemoryStream ResumeSyncOverAsyncOperation(ApiObjectIdentifier operationId, MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.ResumeSyncOverAsyncOperation);

                    using (var binaryWriter = new BinaryWriter(outStream, Encoding.UTF8, true)) {
                        binaryWriter.SafeWriteIdentifier(operationId);
                    }

                    outStream.WriteClientHeader(RemoteOperation.ResumeSyncOverAsyncOperation);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception exception) {
                GlobalClientData.LogError(exception);
                OnFaulted(exception);
                throw;
            }
        }

        //  StorageTool

        public MemoryStream CreateStorageTool(byte[] configurationBytes, MemoryStream outStream) {
            // The configuration bytes are the only payload field.
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.CreateStorageTool);

                    using (var binaryWriter = new BinaryWriter(outStream, Encoding.UTF8, true)) {
                        binaryWriter.SafeWriteBytes(configurationBytes);
                    }

                    outStream.WriteClientHeader(RemoteOperation.CreateStorageTool);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception exception) {
                GlobalClientData.LogError(exception);
                OnFaulted(exception);
                throw;
            }
        }

        /// <summary>
        /// Header-only request, as are CreateStorage, DeleteStorage, DeleteAllSessions, ClearData
        /// and DisposeStorageTool.
        /// </summary>
        public MemoryStream ClearStorage(MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.ClearStorage);

                    outStream.WriteClientHeader(RemoteOperation.ClearStorage);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception e) {
                GlobalClientData.LogError(e);
                OnFaulted(e);
                throw;
            }
        }

        /// <summary>
        /// Header-only request.
        /// </summary>
        public MemoryStream CreateStorage(MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.CreateStorage);

                    outStream.WriteClientHeader(RemoteOperation.CreateStorage);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception e) {
                GlobalClientData.LogError(e);
                OnFaulted(e);
                throw;
            }
        }

        /// <summary>
        /// Header-only request.
        /// </summary>
        public MemoryStream DeleteStorage(MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.DeleteStorage);

                    outStream.WriteClientHeader(RemoteOperation.DeleteStorage);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception e) {
                GlobalClientData.LogError(e);
                OnFaulted(e);
                throw;
            }
        }

        /// <summary>
        /// Header-only request.
        /// </summary>
        public MemoryStream DeleteAllSessions(MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.DeleteAllSessions);

                    outStream.WriteClientHeader(RemoteOperation.DeleteAllSessions);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception e) {
                GlobalClientData.LogError(e);
                OnFaulted(e);
                throw;
            }
        }

        /// <summary>
        /// Header-only request.
        /// </summary>
        public MemoryStream ClearData(MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.ClearData);

                    outStream.WriteClientHeader(RemoteOperation.ClearData);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception e) {
                GlobalClientData.LogError(e);
                OnFaulted(e);
                throw;
            }
        }

        /// <summary>
        /// The schema name is the only payload field.
        /// </summary>
        public MemoryStream DropSchema(string schemaName, MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.DropSchema);

                    using (var binaryWriter = new BinaryWriter(outStream, Encoding.UTF8, true)) {
                        binaryWriter.SafeWriteString(schemaName);
                    }

                    outStream.WriteClientHeader(RemoteOperation.DropSchema);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception exception) {
                GlobalClientData.LogError(exception);
                OnFaulted(exception);
                throw;
            }
        }

        /// <summary>
        /// Uses the same header as the parameterless overload; the two requests differ only in
        /// whether a byte block follows the first header.
        /// </summary>
        public MemoryStream CreateBlankDatabase(byte[] databaseServiceFieldsRecordsArray, MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.CreateBlankDatabase);

                    using (var binaryWriter = new BinaryWriter(outStream, Encoding.UTF8, true)) {
                        binaryWriter.SafeWriteBytes(databaseServiceFieldsRecordsArray);
                    }

                    outStream.WriteClientHeader(RemoteOperation.CreateBlankDatabase);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception exception) {
                GlobalClientData.LogError(exception);
                OnFaulted(exception);
                throw;
            }
        }

        /// <summary>
        /// Header-only variant of CreateBlankDatabase.
        /// </summary>
        public MemoryStream CreateBlankDatabase(MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.CreateBlankDatabase);

                    outStream.WriteClientHeader(RemoteOperation.CreateBlankDatabase);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception e) {
                GlobalClientData.LogError(e);
                OnFaulted(e);
                throw;
            }
        }

        /// <summary>
        /// Header-only request; no local state is released here.
        /// </summary>
        public MemoryStream DisposeStorageTool(MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.DisposeStorageTool);

                    outStream.WriteClientHeader(RemoteOperation.DisposeStorageTool);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception e) {
                GlobalClientData.LogError(e);
                OnFaulted(e);
                throw;
            }
        }

        /// <summary>
        /// The operation type string is the only payload field.
        /// </summary>
        public MemoryStream MakeStorageToolOperation(string operationType, MemoryStream outStream) {
            try {
                var rpcClient = TakeRpcClient();
                try {
                    outStream = rpcClient.GetStream();

                    outStream.WriteClientHeader(RemoteOperation.MakeStorageToolOperation);

                    using (var binaryWriter = new BinaryWriter(outStream, Encoding.UTF8, true)) {
                        binaryWriter.SafeWriteString(operationType);
                    }

                    outStream.WriteClientHeader(RemoteOperation.MakeStorageToolOperation);
                    rpcClient.WritePackage();

                    return CloneMemoryStream(AsyncHelpers.RunSync(() => rpcClient.ReadPackage()));
                }
                finally {
                    ReleaseRpcClient(rpcClient);
                }
            }
            catch (Exception exception) {
                GlobalClientData.LogError(exception);
                OnFaulted(exception);
                throw;
            }
        }

        #endregion

        #region public properties

        /// <summary>
        /// Fixed for the lifetime of the instance and passed to Connect by every new pooled
        /// connection.
        /// </summary>
        public Guid Id { get; }

        #endregion

        #region private and internal methods

        /// <summary>
        /// Runs at the start of every TakeRpcClient call, so each operation is delayed by
        /// _sleepDuration before it gets a connection.
        /// </summary>
        private void WaitVpnImitationPause() {
            if (_sleepDuration > 0) {
                Thread.Sleep(_sleepDuration);
            }
        }

        /// <summary>
        /// Returns true when the connection was dropped. A connected client gets a new deadline, so
        /// keep-alive counts from the last take or release: with a 30-second keep-alive, a call at
        /// time t sets the deadline to t + 30 s. A disconnected client is removed from the
        /// dictionary and disposed, with dispose errors swallowed.
        /// </summary>
        private bool RemoveDisconnectedRpcClient(ApiRpcClient rpcClient) {
            lock (_allRpcClients) {
                if (rpcClient.Connected) {
                    _allRpcClients[rpcClient] = DateTime.UtcNow + _keepAliveTime;
                }
                else {
                    _allRpcClients.Remove(rpcClient);
                    try {
                        rpcClient.Dispose();
                    }
                    catch (Exception) {
                        // ignore
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Succeeds only if a connection was taken from the idle pool and still reports itself
        /// connected; a disconnected one is dropped and counts as a miss.
        /// </summary>
        private bool TryTakeFast(int timeout, out ApiRpcClient rpcClient) {
            if (!_rpcClients.TryTake(out rpcClient, timeout)) {
                return false;
            }

            return !RemoveDisconnectedRpcClient(rpcClient);
        }

        /// <summary>
        /// Prefers an idle connection, grows the pool when allowed, and otherwise keeps retrying
        /// until a connection is released. A connection it returns is in the dictionary but not in
        /// the idle pool until ReleaseRpcClient puts it back.
        /// </summary>
        private ApiRpcClient TakeRpcClient() {
            WaitVpnImitationPause();

            while (true) {
                // Three quick attempts with timeout values 0, 1 and 2; after the third miss, the
                // method tries to open a new connection instead.
                int totalTimeout = 0;
                while (totalTimeout < 3) {
                    if (TryTakeFast(totalTimeout, out ApiRpcClient rpcClient)) {
                        return rpcClient;
                    }

                    totalTimeout += 1;
                }

                // If another thread holds the lock (releasing, cleaning up or connecting), the
                // method goes back to the quick takes instead of waiting for the lock.
                if (!Monitor.TryEnter(_allRpcClients)) {
                    continue;
                }

                try {
                    // The pool is capped at the processor count. With 4 processors and 4
                    // connections all busy, this continue (which still runs the finally and exits
                    // the lock) sends the loop back to polling until one is released.
                    if (_allRpcClients.Count >= Environment.ProcessorCount) {
                        continue;
                    }

                    // The connection is opened while the lock is held, so releases and cleanup
                    // wait until the connect finishes. If it fails, the exception leaves this
                    // method, nothing is added, and the finally still exits the lock.
                    ApiRpcClient newRpcClient = CreateNewRpcClient();
                    _allRpcClients.Add(newRpcClient, DateTime.UtcNow + _keepAliveTime);

                    return newRpcClient;
                }
                finally {
                    Monitor.Exit(_allRpcClients);
                }
            }
        }

        /// <summary>
        /// Wraps a fresh client from the factory and connects it with this instance's Id; if
        /// Connect fails, the half-built client is disposed before the exception propagates.
        /// </summary>
        private async Task<ApiRpcClient> CreateApiRpcClientAsync() {
            var newRpcClient = new ApiRpcClient(_rpcClientFactory.CreateRpcClient());
            try {
                await newRpcClient.Connect(Id);
                return newRpcClient;
            }
            catch (Exception) {
                newRpcClient.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Blocks on the asynchronous connect.
        /// </summary>
        private ApiRpcClient CreateNewRpcClient() {
            try {
                return AsyncHelpers.RunSync(CreateApiRpcClientAsync);
            }
            catch (Exception e) {
                // When the failure arrives wrapped in an AggregateException or
                // TargetInvocationException, its inner exception is thrown, so callers and the log
                // see the connect failure itself; any other exception is rethrown unchanged.
                if (e is AggregateException && e.InnerException != null) {
                    throw e.InnerException;
                }

                if (e is TargetInvocationException && e.InnerException != null) {
                    throw e.InnerException;
                }

                throw;
            }
        }

        /// <summary>
        /// A disconnected connection is dropped rather than returned; a live one gets a fresh
        /// deadline and goes back into the idle pool.
        /// </summary>
        private void ReleaseRpcClient(ApiRpcClient rpcClient) {
            if (RemoveDisconnectedRpcClient(rpcClient)) {
                return;
            }

            _rpcClients.Add(rpcClient);
        }

        /// <summary>
        /// Timer handler that closes idle connections whose deadline has passed.
        /// </summary>
        private void CleanUpRpcClients(object state, EventArgs args) {
            List<ApiRpcClient> deadRpcClients = new List<ApiRpcClient>();

            // Waits at most 100 ms for the lock and skips this firing if it cannot get it, so a
            // long connect in TakeRpcClient does not pile up blocked timer callbacks.
            if (!Monitor.TryEnter(_allRpcClients, TimeSpan.FromMilliseconds(100))) {
                return;
            }

            try {
                DateTime utcNow = DateTime.UtcNow;

                // Iterates over a ToList snapshot because entries are removed from the dictionary
                // inside the loop.
                foreach (var pair in _allRpcClients.ToList()) {
                    ApiRpcClient rpcClient = pair.Key;
                    // A deadline at or after now means the connection is not yet expired. With a
                    // 30-second keep-alive and a release at t, the deadline is t + 30 s, and the
                    // first firing after that point considers it.
                    if (pair.Value >= utcNow) {
                        continue;
                    }

                    // Removal from the idle pool fails for a connection that is currently in use,
                    // so busy connections are never closed here; they get a new deadline when they
                    // are released.
                    if (!_rpcClients.Remove(rpcClient)) {
                        continue;
                    }

                    _allRpcClients.Remove(rpcClient);
                    deadRpcClients.Add(rpcClient);
                }
            }
            finally {
                Monitor.Exit(_allRpcClients);
            }

            // Expired connections are disposed in parallel after the lock is released, so slow
            // closes do not block TakeRpcClient or ReleaseRpcClient; dispose errors are swallowed.
            Parallel.ForEach(
                deadRpcClients,
                apiRpcClient => {
                    try {
                        apiRpcClient.Dispose();
                    }
                    catch (Exception) {
                        // ignore
                    }
                });
        }

        /// <summary>
        /// Passes the exception to subscribers in FaultedEventArgs the first time only.
        /// </summary>
        private void OnFaulted(Exception exception) {
            if (_faulted) {
                return;
            }

            _faulted = true;
            Faulted?.Invoke(this, new FaultedEventArgs(exception));
        }

        /// <summary>
        /// Raises Closed once; Dispose is the only caller.
        /// </summary>
        private void OnClosed() {
            if (_closed) {
                return;
            }

            _closed = true;

            Closed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns null for a null reply. Otherwise the reply bytes are copied into a new stream
        /// positioned at 0, so the returned data does not depend on the stream of a connection that
        /// is handed back to the pool in the finally block.
        /// </summary>
        private static MemoryStream CloneMemoryStream(MemoryStream memoryStream) {
            if (memoryStream == null) {
                return null;
            }

            // ToArray copies bytes from 0 to Length regardless of Position; the new stream wraps
            // that array and cannot grow.
            var outStream = new MemoryStream(memoryStream.ToArray());

            return outStream;
        }

        #endregion
    }
}
