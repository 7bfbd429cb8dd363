/*
 * Low-level session contract in which every method returns a MemoryStream, covering connection
 * setup, session creation, login, async operations, storage tools and database maintenance. Each
 * method takes an optional outStream that defaults to null, so callers may supply a stream or omit
 * it. Method names mirror members of RemoteOperation. The Guid Id identifies the session object,
 * and IDisposable supplies release.
 */
using System;
using System.IO;
using System.Net.Http;
using Welletec.Polynom.Tools.User;

namespace Welletec.Polynom.Api.Interfaces
{
    public interface ISessionApi : IDisposable
    {
        Guid Id { get; }
        MemoryStream InitializeConnection(int options, MemoryStream outStream = null);
        MemoryStream CloseConnection(MemoryStream outStream = null);
        MemoryStream GetSessionDefinitions(MemoryStream outStream = null);
        MemoryStream CreateSession(byte[] clientConnectionInfoBytes, byte[] sessionDefinitionBytes, int sessionOptions, MemoryStream outStream = null);
        MemoryStream GetPasswordHashInfo(string login, MemoryStream outStream = null);
        /// <summary>
        /// Two Login overloads: one takes a UserAccount and the other an access token string,
        /// paralleling RemoteOperation's Login and LoginByAccessToken.
        /// </summary>
        MemoryStream Login(UserAccount safeUserAccount, MemoryStream outStream = null);
        MemoryStream Login(string accessToken, MemoryStream outStream = null);
        MemoryStream LoginAnonymous(MemoryStream outStream = null);
        MemoryStream CanCreateAnonymousSession(byte[] sessionDefinitionBytes, int sessionOptions, MemoryStream outStream = null);
        /// <summary>
        /// Takes the new user's credentials and session definition bytes, plus the creating user's
        /// login, authorization kind and password hash bytes.
        /// </summary>
        MemoryStream CreateUserDirectly(byte[] clientConnectionInfoBytes, string login, bool isWindowsAuthorization, string password, byte[] sessionDefinitionBytes, string creatingUserLogin, bool creatingUserIsWindowsAuthorization, byte[] creatingUserPasswordHashBytes, MemoryStream outStream = null);
        /// <summary>
        /// Released identifiers arrive as a MemoryStream rather than a byte array.
        /// </summary>
        MemoryStream ReleaseApiObjects(MemoryStream releasedIdBytes, MemoryStream outStream = null);
        MemoryStream GetServiceEvents(MemoryStream outStream = null);
        MemoryStream RaiseAsyncOperationError(ApiObjectIdentifier operationId, MemoryStream outStream = null);
        MemoryStream StartAsyncOperation(ApiObjectIdentifier operationId, MemoryStream outStream = null);
        MemoryStream AbortAsyncOperation(ApiObjectIdentifier operationId, MemoryStream outStream = null);
        MemoryStream CreateAndStartSyncOverAsyncOperation(MemoryStream inStream, MemoryStream outStream = null);
        MemoryStream ResumeSyncOverAsyncOperation(ApiObjectIdentifier operationId, MemoryStream outStream = null);

        MemoryStream CreateStorageTool(byte[] configurationBytes, MemoryStream outStream = null);
        MemoryStream ClearStorage(MemoryStream outStream = null);
        MemoryStream CreateStorage(MemoryStream outStream = null);
        MemoryStream DeleteStorage(MemoryStream outStream = null);

        MemoryStream DeleteAllSessions(MemoryStream outStream = null);
        MemoryStream ClearData(MemoryStream outStream = null);
        MemoryStream DropSchema(string schemaName, MemoryStream outStream = null);

        /// <summary>
        /// Overloaded: with no argument, or with an array of service field records.
        /// </summary>
        MemoryStream CreateBlankDatabase(MemoryStream outStream = null);
        MemoryStream CreateBlankDatabase(byte[] databaseServiceFieldsRecordsArray, MemoryStream outStream = null);
        MemoryStream DisposeStorageTool(MemoryStream outStream = null);

        MemoryStream MakeStorageToolOperation(string operationType, MemoryStream outStream = null);
    }
}
