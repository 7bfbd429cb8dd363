using pbr = global::Google.Protobuf.Reflection;

namespace Welletec.GARVANEX.Grpc {

	#region Enums
	/// <summary>
	/// Numbers are what travel on the wire; 4 to 11 are unassigned, and the OriginalName strings
	/// are the names JSON formatting reads and writes.
	/// </summary>
	public enum ConsoleCallbackType {
		[pbr::OriginalName("CONSOLE_CALLBACK_GET_SYSINFO")] ConsoleCallbackGetSysinfo = 0,
		[pbr::OriginalName("CONSOLE_CALLBACK_GET_NETINFO")] ConsoleCallbackGetNetinfo = 1,
		[pbr::OriginalName("CONSOLE_CALLBACK_GET_VIDEOINFO")] ConsoleCallbackGetVideoinfo = 2,
		[pbr::OriginalName("CONSOLE_CALLBACK_GET_INSTALLATIONINFO")] ConsoleCallbackGetInstallationinfo = 3,
		[pbr::OriginalName("CONSOLE_CALLBACK_COMMAND")] ConsoleCallbackCommand = 12,
		[pbr::OriginalName("CONSOLE_CALLBACK_HOSTSTATECHANGED")] ConsoleCallbackHoststatechanged = 13,
		[pbr::OriginalName("CONSOLE_CALLBACK_EVENT")] ConsoleCallbackEvent = 14,
		[pbr::OriginalName("CONCOLE_CALLBACK_CONFIGURE_DB_CONNECTION")] ConcoleCallbackConfigureDbConnection = 15,
		[pbr::OriginalName("CONCOLE_CALLBACK_AGENTID_CHANGED")] ConcoleCallbackAgentidChanged = 16,
	}

	#endregion

}
