/*
 * Byte codes naming remote session calls; values are explicit, so declaration order does not set
 * them, and most match ISessionApi method names.
 */
namespace Welletec.Polynom.Api.Clients.Remote
{
	public enum RemoteOperation : byte
	{
		None,
		/// <summary>
		/// HandShake is declared second but takes code 11; numbering restarts at 1 below it.
		/// </summary>
		HandShake = 11,
		InitializeConnection = 1,
		CloseConnection = 2,
		CreateSession = 3,
		GetPasswordHashInfo = 4,
		Login = 5,
		LoginAnonymous = 6,
		CanCreateAnonymousSession = 7,
		CreateUserDirectly = 8,
		ReleaseApiObjects = 9,
		GetServiceEvents = 10,
		StartAsyncOperation = 13,
		AbortAsyncOperation = 14,
		CreateAndStartSyncOverAsyncOperation = 15,
		ResumeSyncOverAsyncOperation = 16,
		RaiseAsyncOperationError = 17,
		GetSessionDefinitions = 18,
		CreateStorageTool = 32,
		ClearStorage = 33,
		CreateStorage = 34,
		DeleteStorage = 35,
		DeleteAllSessions = 36,
        ClearData = 37,
		MakeStorageToolOperation = 38,
		LoginByAccessToken = 39,
		DisposeStorageTool = 40,
		DropSchema = 41,
		CreateBlankDatabase = 42
	}
}
