/*
 * Names the callback kinds as protobuf enum values, each mapped by OriginalName to its wire name.
 * Several numbers carry two members, and PreferredAlias = false marks the secondary one.
 * Enum.ToString or GetName on such a number may return either member, so compare values, not
 * names.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace Welletec.GARVANEX.Grpc {

	#region Enums
	public enum ConsoleCallbackType {
		[pbr::OriginalName("CONSOLE_CALLBACK_GET_SYSINFO")] ConsoleCallbackGetSysinfo = 0,
		[pbr::OriginalName("CONSOLE_CALLBACK_GET_NETINFO")] ConsoleCallbackGetNetinfo = 1,
		[pbr::OriginalName("CONSOLE_CALLBACK_GET_VIDEOINFO")] ConsoleCallbackGetVideoinfo = 2,
		[pbr::OriginalName("CONSOLE_CALLBACK_GET_INSTALLATIONINFO")] ConsoleCallbackGetInstallationinfo = 3,
		/// <summary>
		/// Numbers 4 to 11 have no member, so a received value in that range has no name and prints
		/// as the bare number.
		/// </summary>
		[pbr::OriginalName("CONSOLE_CALLBACK_COMMAND")] ConsoleCallbackCommand = 12,
		[pbr::OriginalName("CONSOLE_CALLBACK_HOSTSTATECHANGED")] ConsoleCallbackHoststatechanged = 13,
		[pbr::OriginalName("CONSOLE_CALLBACK_EVENT")] ConsoleCallbackEvent = 14,
		[pbr::OriginalName("CONCOLE_CALLBACK_CONFIGURE_DB_CONNECTION")] ConcoleCallbackConfigureDbConnection = 15,
		[pbr::OriginalName("CONCOLE_CALLBACK_AGENTID_CHANGED")] ConcoleCallbackAgentidChanged = 16,
		/// <summary>
		/// GetSysInfo shares 0 and the wire name with ConsoleCallbackGetSysinfo.
		/// </summary>
		[pbr::OriginalName("CONSOLE_CALLBACK_GET_SYSINFO", PreferredAlias = false)] GetSysInfo = 0,
		/// <summary>
		/// These two members spell Console where the preferred members at 16 and 15 spell Concole;
		/// each pair shares its number and wire name, so either spelling gives the same value.
		/// </summary>
		[pbr::OriginalName("CONCOLE_CALLBACK_AGENTID_CHANGED", PreferredAlias = false)] ConsoleCallbackAgentidChanged = 16,
		[pbr::OriginalName("CONCOLE_CALLBACK_CONFIGURE_DB_CONNECTION", PreferredAlias = false)] ConsoleCallbackConfigureDbConnection = 15,
		/// <summary>
		/// From 17 on, wire names use a ConsoleCallbackType_ prefix instead of the upper-case form.
		/// </summary>
		[pbr::OriginalName("ConsoleCallbackType_MonitorConfigure")] ConsoleCallbackMonitorConfigure = 17,
		[pbr::OriginalName("ConsoleCallbackType_StateChange")] ConsoleCallbackStateChange = 18,
		[pbr::OriginalName("ConsoleCallbackType_EventRegistered")] EventRegistered = 19,
		[pbr::OriginalName("ConsoleCallbackType_FullDetalization")] FullDetalization = 20,
		[pbr::OriginalName("ConsoleCallbackType_CncSysInfoValue")] CncSysInfoValue = 21,
		[pbr::OriginalName("ConsoleCallbackType_HostSysInfo")] HostSysInfo = 22,
		[pbr::OriginalName("ConsoleCallbackType_HostNetInfo")] HostNetInfo = 23,
		[pbr::OriginalName("ConsoleCallbackType_HostVideoInfo")] HostVideoInfo = 24,
		[pbr::OriginalName("ConsoleCallbackType_HostSoftInfo")] HostSoftInfo = 25,
		[pbr::OriginalName("ConsoleCallbackType_HostUpdated")] HostUpdated = 26,
		[pbr::OriginalName("ConsoleCallbackType_InstalledProductsUpdated")] InstalledProductsUpdated = 27,
		[pbr::OriginalName("ConsoleCallbackType_LACKWAREInstallation")] LACKWAREInstallation = 28,
		[pbr::OriginalName("ConsoleCallbackType_NetSettingsUpdated")] NetSettingsUpdated = 29,
		[pbr::OriginalName("ConsoleCallbackType_SysSettingsUpdated")] SysSettingsUpdated = 30,
		[pbr::OriginalName("ConsoleCallbackType_TaskUpdated")] TaskUpdated = 31,
		[pbr::OriginalName("ConsoleCallbackType_VideoSettingsUpdated")] VideoSettingsUpdated = 32,
	}

	#endregion

}
