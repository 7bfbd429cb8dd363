using System;
using System.IO;
using System.Net.Http;
using Welletec.Polynom.Tools.User;

namespace Welletec.Polynom.Api.Interfaces
{
    /// <summary>
    /// Server entry points, one for each remote operation. Each call writes its response into
    /// outStream and returns a stream with the result. Objects such as definitions and connection
    /// info arrive already serialized as byte arrays. Options are passed as int values so that the
    /// flag enums can cross the wire.
    /// </summary>
    public interface ISessionApi : IDisposable
    {
        Guid Id { get; }
        /// <summary>
        /// Options is an int so the flag value can be passed over the wire.
        /// </summary>
        MemoryStream InitializeConnection(int options, MemoryStream outStream);
        MemoryStream CloseConnection(MemoryStream outStream);
        MemoryStream GetSessionDefinitions(MemoryStream outStream);
        /// <summary>
        /// sessionOptions carries SessionOptions flags as an int.
        /// </summary>
        MemoryStream CreateSession(byte[] clientConnectionInfoBytes, byte[] sessionDefinitionBytes, int sessionOptions, MemoryStream outStream);
        MemoryStream GetPasswordHashInfo(string login, MemoryStream outStream);
        MemoryStream Login(UserAccount safeUserAccount, MemoryStream outStream);
        /// <summary>
        /// Overload used for token login, which matches LoginByAccessToken.
        /// </summary>
        MemoryStream Login(string accessToken, MemoryStream outStream);
        MemoryStream LoginAnonymous(MemoryStream outStream);
        MemoryStream CanCreateAnonymousSession(byte[] sessionDefinitionBytes, int sessionOptions, MemoryStream outStream);
        /// <summary>
        /// Credentials for both the new user and the creating user are supplied; the creator's
        /// password travels only as hash bytes.
        /// </summary>
        MemoryStream CreateUserDirectly(byte[] clientConnectionInfoBytes, string login, bool isWindowsAuthorization, string password, byte[] sessionDefinitionBytes, string creatingUserLogin, bool creatingUserIsWindowsAuthorization, byte[] creatingUserPasswordHashBytes, MemoryStream outStream);
        /// <summary>
        /// releasedIdBytes holds the serialized identifiers of the objects to release.
        /// </summary>
        MemoryStream ReleaseApiObjects(MemoryStream releasedIdBytes, MemoryStream outStream);
        MemoryStream GetServiceEvents(MemoryStream outStream);
        MemoryStream RaiseAsyncOperationError(ApiObjectIdentifier operationId, MemoryStream outStream);
        MemoryStream StartAsyncOperation(ApiObjectIdentifier operationId, MemoryStream outStream);
        MemoryStream AbortAsyncOperation(ApiObjectIdentifier operationId, MemoryStream outStream);
        MemoryStream CreateAndStartSyncOverAsyncOperation(MemoryStream inStream, MemoryStream outStream);
        MemoryStream ResumeSyncOverAsyncOperation(ApiObjectIdentifier operationId, MemoryStream outStream);

        MemoryStream CreateStorageTool(byte[] configurationBytes, MemoryStream outStream);
        MemoryStream ClearStorage(MemoryStream outStream);
        MemoryStream CreateStorage(MemoryStream outStream);
        MemoryStream DeleteStorage(MemoryStream outStream);

        MemoryStream DeleteAllSessions(MemoryStream outStream);
        MemoryStream ClearData(MemoryStream outStream);
        MemoryStream DropSchema(string schemaName, MemoryStream outStream);

        MemoryStream CreateBlankDatabase(MemoryStream outStream);
        /// <summary>
        /// Overload that also seeds the database with service field records.
        /// </summary>
        MemoryStream CreateBlankDatabase(byte[] databaseServiceFieldsRecordsArray, MemoryStream outStream);
        MemoryStream DisposeStorageTool(MemoryStream outStream);

        MemoryStream MakeStorageToolOperation(string operationType, MemoryStream outStream);
    }
}
