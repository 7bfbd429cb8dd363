/*
 * Serves one remote API connection. A loop reads request packages and takes the first byte of each
 * as the operation code. It hands the rest of the package to a private handler, which decodes the
 * arguments and passes them to the SessionService; that service writes the reply into the response
 * stream. HandShake must be the first operation, because it binds the connection to a
 * SessionService and every other handler uses that field. Any exception ends the loop and is
 * logged with the session id if one is known, and the RPC client is then disposed.
 * ApiServersideClientFactory builds one such object for each RPC connection.
 */
using Welletec.Polynom.Api.Clients.Remote;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.VerInfo;
using Welletec.Polynom.Remote.Client;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Welletec.Polynom.Tools.User;

namespace Welletec.Polynom.Api.Service.Remote
{
    public class ApiServersideClient : ServersideClient
    {
        /// <summary>
        /// Set only by HandShake. Until then it is null, so any other operation that arrives first
        /// throws NullReferenceException and ends the connection.
        /// </summary>
        private SessionService _sessionService;
        /// <summary>
        /// Supplies request packages, the response stream and the send call. This object disposes
        /// it in Dispose.
        /// </summary>
        private readonly RpcServersideClient _rpcServersideClient;

        public ApiServersideClient(RpcServersideClient rpcServersideClient)
        {
            _rpcServersideClient = rpcServersideClient ?? throw new ArgumentNullException("rpcServersideClient");
        }

        public override async Task ProcessConnection()
        {
            try
            {
                // Each pass handles exactly one request and sends at most one reply package. The
                // loop also stops when ReadPackage yields null or an empty stream.
                while (_rpcServersideClient.Connected)
                {
                    MemoryStream requestStream = await _rpcServersideClient.ReadPackage();
                    if (requestStream == null || requestStream.Length == 0)
                        break;

                    // The handler's payload is placed between two service headers: one written
                    // before the handler runs and one written after it returns.
                    var responseStream = _rpcServersideClient.GetStream();
                    responseStream.WriteServiceHeader();

                    // ReadByte advances the request stream, so handlers read their arguments
                    // starting after the operation byte. A code that matches no case reaches the
                    // default branch and throws.
                    var operation = (RemoteOperation)(byte)requestStream.ReadByte();
                    // This inner try has no catch. A handler exception skips the send and
                    // propagates to the outer catch, which ends the whole connection.
                    try
                    {
                        switch (operation)
                        {
                            // A zero operation code is rejected, just like an unknown one.
                            case RemoteOperation.None:
                                throw new InvalidOperationException();
                            case RemoteOperation.HandShake:
                                HandShake(requestStream, responseStream);
                                break;
                            case RemoteOperation.InitializeConnection:
                                InitializeConnection(requestStream, responseStream);
                                break;
                            case RemoteOperation.CloseConnection:
                                CloseConnection(responseStream);
                                break;
                            case RemoteOperation.CreateSession:
                                CreateSession(requestStream, responseStream);
                                break;
                            case RemoteOperation.GetPasswordHashInfo:
                                GetPasswordHashInfo(requestStream, responseStream);
                                break;
                            case RemoteOperation.Login:
                                Login(requestStream, responseStream);
                                break;
                            case RemoteOperation.LoginByAccessToken:
                                LoginByAccessToken(requestStream, responseStream);
                                break;
                            case RemoteOperation.LoginAnonymous:
                                LoginAnonymous(responseStream);
                                break;
                            case RemoteOperation.CanCreateAnonymousSession:
                                CanCreateAnonymousSession(requestStream, responseStream);
                                break;
                            case RemoteOperation.CreateUserDirectly:
                                CreateUserDirectly(requestStream, responseStream);
                                break;
                            case RemoteOperation.ReleaseApiObjects:
                                ReleaseApiObjects(requestStream, responseStream);
                                break;
                            case RemoteOperation.GetServiceEvents:
                                GetServiceEvents(responseStream);
                                break;
                            case RemoteOperation.StartAsyncOperation:
                                StartAsyncOperation(requestStream, responseStream);
                                break;
                            case RemoteOperation.AbortAsyncOperation:
                                AbortAsyncOperation(requestStream, responseStream);
                                break;
                            case RemoteOperation.CreateAndStartSyncOverAsyncOperation:
                                CreateAndStartSyncOverAsyncOperation(requestStream, responseStream);
                                break;
                            case RemoteOperation.ResumeSyncOverAsyncOperation:
                                ResumeSyncOverAsyncOperation(requestStream, responseStream);
                                break;
                            case RemoteOperation.RaiseAsyncOperationError:
                                RaiseAsyncOperationError(requestStream, responseStream);
                                break;
                            case RemoteOperation.GetSessionDefinitions:
                                GetSessionDefinitions(responseStream);
                                break;
                            case RemoteOperation.CreateStorageTool:
                                CreateStorageTool(requestStream, responseStream);
                                break;
                            case RemoteOperation.ClearStorage:
                                ClearStorage(responseStream);
                                break;
                            case RemoteOperation.CreateStorage:
                                CreateStorage(responseStream);
                                break;
                            case RemoteOperation.DeleteStorage:
                                DeleteStorage(responseStream);
                                break;
                            case RemoteOperation.DeleteAllSessions:
                                DeleteAllSessions(responseStream);
                                break;
                            case RemoteOperation.ClearData:
                                ClearData(responseStream);
                                break;
                            case RemoteOperation.CreateBlankDatabase:
                                CreateBlankDatabase(requestStream, responseStream);
                                break;
                            case RemoteOperation.DropSchema:
                                DropSchemeStorageTool(requestStream, responseStream);
                                break;
                            case RemoteOperation.DisposeStorageTool:
                                DisposeStorageTool(responseStream);
                                break;
                            case RemoteOperation.MakeStorageToolOperation:
                                CreateStorageToolOperation(requestStream, responseStream);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException("operation");
                        }

                        responseStream.WriteServiceHeader();

                        // Reached only after the handler returns, so a failing handler's partial
                        // output is never passed to WritePackage.
                        _rpcServersideClient.WritePackage();
                    }
                    finally
                    {
                        // Runs after the CloseConnection reply has been sent, and also when that
                        // handler throws, so a close request always drops the transport.
                        if (operation == RemoteOperation.CloseConnection)
                            _rpcServersideClient.Disconnect();
                    }
                }
            }
            catch (Exception e)
            {
                // Before a successful HandShake, _sessionService is null and the error is logged
                // with a null session id.
                GlobalServiceData.LogError(e, _sessionService?.SessionId);
            }
            finally
            {
                // Runs on every exit path, including a normal end of the loop, so the RPC client
                // is always disposed when processing stops.
                Dispose();
            }
        }
        /// <summary>
        /// Reads an optional byte array. A null or empty option selects the parameterless overload;
        /// any other value is passed through.
        /// </summary>
        private void CreateBlankDatabase(MemoryStream inStream, MemoryStream outStream)
        {
            // leaveOpen is true, so disposing the reader does not close the request stream. Every
            // handler below uses the same pattern.
            using (var inReader = new BinaryReader(inStream, Encoding.UTF8, true))
            {
                byte[] option = inReader.SafeReadBytes();
                if (option == null || option.Length == 0)
                    _sessionService.CreateBlankDatabase(outStream);   
                else
                    _sessionService.CreateBlankDatabase(option, outStream);
            }
        }

        private void DisposeStorageTool(MemoryStream outStream)
        {
            _sessionService.DisposeStorageTool(outStream);
        }

        /// <summary>
        /// Reads one string and forwards it to the session's MakeStorageToolOperation.
        /// </summary>
        private void CreateStorageToolOperation(MemoryStream inStream,
                                                MemoryStream outStream)
        {
            using (var inReader = new BinaryReader(inStream, Encoding.UTF8, true))
            {
                var parameter = inReader.SafeReadString();               
                _sessionService.MakeStorageToolOperation(parameter, outStream);
            }
        }

        private void ClearData(MemoryStream outStream)
        {
            _sessionService.ClearData(outStream);
        }
        /// <summary>
        /// Handles the DropSchema operation: one string is read and passed to DropSchema.
        /// </summary>
        private void DropSchemeStorageTool(MemoryStream inStream,
                                           MemoryStream outStream)
        {
            using (var inReader = new BinaryReader(inStream, Encoding.UTF8, true))
            {
                var sqlExecutor = inReader.SafeReadString();
                _sessionService.DropSchema(sqlExecutor, outStream);
            }
        }

        private void DeleteAllSessions(MemoryStream outStream)
        {
            _sessionService.DeleteAllSessions(outStream);
        }

        private void DeleteStorage(MemoryStream outStream)
        {
            _sessionService.DeleteStorage(outStream);
        }

        private void CreateStorage(MemoryStream outStream)
        {
            _sessionService.CreateStorage(outStream);
        }

        /// <summary>
        /// The option bytes are forwarded exactly as read, without the null-or-empty branch that
        /// CreateBlankDatabase applies.
        /// </summary>
        private void CreateStorageTool(MemoryStream inStream,
                                        MemoryStream outStream)
        {
            using (var inReader = new BinaryReader(inStream, Encoding.UTF8, true))
            {
                var option = inReader.SafeReadBytes();

                _sessionService.CreateStorageTool(option, outStream);
            }        
        }

        private void ClearStorage(MemoryStream outStream)
        {
            _sessionService.ClearStorage(outStream);
        }

        /// <summary>
        /// Disposes only the transport; the SessionService obtained from GlobalServiceData is left
        /// untouched.
        /// </summary>
        public override void Dispose()
        {
            _rpcServersideClient?.Dispose();
        }

        /// <summary>
        /// Input is one string of the form clientId;hash. The client id is parsed as a Guid and
        /// used to obtain this connection's SessionService from GlobalServiceData. The reply is
        /// sessionId;version, with the session Guid in hyphenated D format. A string without a
        /// semicolon throws IndexOutOfRangeException, and a first part that is not a Guid throws
        /// FormatException; either one ends the connection.
        /// </summary>
        private void HandShake(MemoryStream inStream, MemoryStream outStream)
        {
            string handShakeInfo;
            using (var inReader = new BinaryReader(inStream, Encoding.UTF8, true))
            {
                handShakeInfo = inReader.SafeReadString();
            }

            var handShakes = handShakeInfo.Split(';');
            var hash = handShakes[1];

            // Version info comes from the assembly that contains SessionService, not from the
            // entry assembly.
            Assembly wrappedAssembly = Assembly.GetAssembly(typeof(SessionService));
            // Level is the number of dot-separated parts in hash. For example, 1.2.3 has two dots
            // and gives level 3, and an empty hash gives 1.
            var level = hash.Count(i => i == '.') + 1;
            var answer = wrappedAssembly.GetShortFileVersionInfo(level);

            var clientId = Guid.Parse(handShakes[0]);
            _sessionService = GlobalServiceData.EnsureSessionService(clientId);
            var sessionId = _sessionService.Id.ToString("D");

            var info = string.Join(";", sessionId, answer);

            using (var outWriter = new BinaryWriter(outStream, Encoding.UTF8, true))
            {
                outWriter.SafeWriteString(info);
            }
        }


        /// <summary>
        /// Reads a 32-bit little-endian timeout. If fewer than four bytes remain, BinaryReader
        /// throws EndOfStreamException.
        /// </summary>
        private void InitializeConnection(MemoryStream inStream, MemoryStream outStream)
        {
            int timeOut;
            using (var inReader = new BinaryReader(inStream, Encoding.UTF8, true))
            {
                timeOut = inReader.ReadInt32();
            }

            _sessionService.InitializeConnection(timeOut, outStream);
        }

        private void CloseConnection(MemoryStream outStream)
        {
            _sessionService.CloseConnection(outStream);
        }

        /// <summary>
        /// Wire order is lifetime, then x, then y. The service call takes them in a different
        /// order, so this read sequence must follow the sender's layout, not the parameter list.
        /// </summary>
        private void CreateSession(MemoryStream inStream, MemoryStream outStream)
        {
            using (var inReader = new BinaryReader(inStream, Encoding.UTF8, true))
            {
                var lifeTime = inReader.ReadInt32();
                var x = inReader.SafeReadBytes();
                var y = inReader.SafeReadBytes();

                _sessionService.CreateSession(x, y, lifeTime, outStream);
            }
        }

        private void GetPasswordHashInfo(MemoryStream inStream, MemoryStream outStream)
        {
            string user;
            using (var inReader = new BinaryReader(inStream, Encoding.UTF8, true))
            {
                user = inReader.SafeReadString();
            }

            _sessionService.GetPasswordHashInfo(user, outStream);
        }

        /// <summary>
        /// The argument is a UserAccount serialized as XML inside one string. XmlSerializer throws
        /// InvalidOperationException on malformed XML, which ends the connection.
        /// </summary>
        private void Login(MemoryStream inStream, MemoryStream outStream)
        {
            string xml;
            using (var inReader = new BinaryReader(inStream, Encoding.UTF8, true))
            {
                xml = inReader.SafeReadString();
            }

            var serializer = new XmlSerializer(typeof(UserAccount));
            UserAccount account;
            using (var sr = new StringReader(xml))
            {
                account = (UserAccount)serializer.Deserialize(sr);
            }

            _sessionService.Login(account, outStream);
        }

        /// <summary>
        /// Expects a string value serialized by XmlSerializer, so its root element is string. The
        /// decoded user name goes to the string overload of Login.
        /// </summary>
        private void LoginByAccessToken(MemoryStream inStream, MemoryStream outStream)
        {
            string xml;
            using (var inReader = new BinaryReader(inStream, Encoding.UTF8, true))
            {
                xml = inReader.SafeReadString();
            }

            var serializer = new XmlSerializer(typeof(string));
            string username;
            using (var sr = new StringReader(xml))
            {
                username = (string)serializer.Deserialize(sr);
            }

            _sessionService.Login(username, outStream);
        }

        private void LoginAnonymous(MemoryStream outStream)
        {
            _sessionService.LoginAnonymous(outStream);
        }

        /// <summary>
        /// The lifetime comes before the user id bytes, which is the reverse of the order the
        /// service method takes them.
        /// </summary>
        private void CanCreateAnonymousSession(MemoryStream inStream, MemoryStream outStream)
        {
            using (var inReader = new BinaryReader(inStream, Encoding.UTF8, true))
            {
                var lifeTime = inReader.ReadInt32();
                var userId = inReader.SafeReadBytes();

                _sessionService.CanCreateAnonymousSession(userId, lifeTime, outStream);
            }            
        }
        /// <summary>
        /// Eight fields are read in a fixed order: user, hashed flag, password, email, blocked
        /// flag, domainSid, canUseAccessToken bytes, then the public key. The service takes them in
        /// a different order, so the sender's layout defines this sequence.
        /// </summary>
        private void CreateUserDirectly(MemoryStream inStream, MemoryStream outStream)
        {
            using (var inReader = new BinaryReader(inStream, Encoding.UTF8, true))
            {
                string user = inReader.SafeReadString();
                var isPasswordHashed = inReader.ReadBoolean();
                string password = inReader.SafeReadString();
                string email = inReader.SafeReadString();
                var blocked = inReader.ReadBoolean();
                var domainSid = inReader.SafeReadBytes();
                var canUseAccessToken = inReader.SafeReadBytes();
                var accessTokenEncryptionPublicKey = inReader.SafeReadBytes();

                _sessionService.CreateUserDirectly(domainSid, user, isPasswordHashed, password,
                    canUseAccessToken, email, blocked, accessTokenEncryptionPublicKey, outStream);
            }
        }

        /// <summary>
        /// The request stream, positioned just after the operation byte, is handed over whole for
        /// the service to parse. CreateAndStartSyncOverAsyncOperation does the same.
        /// </summary>
        private void ReleaseApiObjects(MemoryStream inStream, MemoryStream outStream)
        {
            _sessionService.ReleaseApiObjects(inStream, outStream);
        }

        private void GetServiceEvents(MemoryStream outStream)
        {
            _sessionService.GetServiceEvents(outStream);
        }

        /// <summary>
        /// Reads a single operation identifier. The abort, resume and raise-error handlers below
        /// use the same one-argument layout.
        /// </summary>
        private void StartAsyncOperation(MemoryStream inStream, MemoryStream outStream)
        {
            using (var inReader = new BinaryReader(inStream, Encoding.UTF8, true))
            {
                var identifier = inReader.SafeReadIdentifier();

                _sessionService.StartAsyncOperation(identifier, outStream);
            }
        }

        private void AbortAsyncOperation(MemoryStream inStream, MemoryStream outStream)
        {
            using (var inReader = new BinaryReader(inStream, Encoding.UTF8, true))
            {
                var identifier = inReader.SafeReadIdentifier();

                _sessionService.AbortAsyncOperation(identifier, outStream);
            }
        }

        private void CreateAndStartSyncOverAsyncOperation(MemoryStream inStream, MemoryStream outStream)
        {
            _sessionService.CreateAndStartSyncOverAsyncOperation(inStream, outStream);
        }

        private void ResumeSyncOverAsyncOperation(MemoryStream inStream, MemoryStream outStream)
        {
            using (var inReader = new BinaryReader(inStream, Encoding.UTF8, true))
            {
                var identifier = inReader.SafeReadIdentifier();

                _sessionService.ResumeSyncOverAsyncOperation(identifier, outStream);
            }
        }

        private void RaiseAsyncOperationError(MemoryStream inStream, MemoryStream outStream)
        {
            using (var inReader = new BinaryReader(inStream, Encoding.UTF8, true))
            {
                var identifier = inReader.SafeReadIdentifier();

                _sessionService.RaiseAsyncOperationError(identifier, outStream);
            }
        }

        private void GetSessionDefinitions(MemoryStream outStream)
        {
            _sessionService.GetSessionDefinitions(outStream);
        }
    }

    /// <summary>
    /// Creates a new ApiServersideClient for every RPC connection, so no handler state is shared
    /// between connections.
    /// </summary>
    public class ApiServersideClientFactory : ServersideClientFactory
    {
        public override ServersideClient CreateServersideClient(RpcServersideClient rpcServersideClient)
        {
            return new ApiServersideClient(rpcServersideClient);
        }
    }
}
