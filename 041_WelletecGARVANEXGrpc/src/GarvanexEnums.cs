using pbr = global::Google.Protobuf.Reflection;

namespace Welletec.GARVANEX.Grpc {

	/// <summary>
	/// State of a task on a host, as agents report it and task_result.status stores it: the numbers match TaskCommandState (0 sending, 1 no reply yet, 2 running, 3 scheduled, 4 faulted, 5 completed, 8 processed, 9 cancelled, 10 hopeless).
	/// </summary>
	public enum CommandState {
		[pbr::OriginalName("CommandState_New")] New = 0,
		[pbr::OriginalName("CommandState_Sended")] Sended = 1,
		[pbr::OriginalName("CommandState_Delayed", PreferredAlias = false)] Delayed = 1,
		[pbr::OriginalName("CommandState_Inprogress")] Inprogress = 2,
		[pbr::OriginalName("CommandState_Inprogress", PreferredAlias = false)] CmdExecuting = 2,
		[pbr::OriginalName("CommandState_Inprogress", PreferredAlias = false)] Progress = 2,
		[pbr::OriginalName("CommandState_Inprogress", PreferredAlias = false)] CmdProgress = 2,
		[pbr::OriginalName("CommandState_Inprogress", PreferredAlias = false)] CmdResult = 2,
		[pbr::OriginalName("CommandState_Wait")] Wait = 3,
		[pbr::OriginalName("CommandState_Faulted")] Faulted = 4,
		[pbr::OriginalName("CommandState_Faulted", PreferredAlias = false)] Failed = 4,
		[pbr::OriginalName("CommandState_Faulted", PreferredAlias = false)] Error = 4,
		[pbr::OriginalName("CommandState_Faulted", PreferredAlias = false)] CmdFailed = 4,
		[pbr::OriginalName("CommandState_Faulted", PreferredAlias = false)] Rejected = 4,
		[pbr::OriginalName("CommandState_Succeeded")] Succeeded = 5,
		[pbr::OriginalName("CommandState_Succeeded", PreferredAlias = false)] Success = 5,
		[pbr::OriginalName("CommandState_Succeeded", PreferredAlias = false)] CmdCompleted = 5,
		[pbr::OriginalName("CommandState_Succeeded", PreferredAlias = false)] Finished = 5,
		[pbr::OriginalName("CommandState_Succeeded", PreferredAlias = false)] Finish = 5,
		[pbr::OriginalName("CommandState_Processed")] Processed = 8,
		[pbr::OriginalName("CommandState_Cancelled")] Cancelled = 9,
		[pbr::OriginalName("CommandState_Cancelled", PreferredAlias = false)] Interrupted = 9,
		[pbr::OriginalName("CommandState_Hopeless")] Hopeless = 10,
		[pbr::OriginalName("CommandState_SrvSendResultName")] SrvSendResultName = 11,
		[pbr::OriginalName("CommandState_TaskForwarded")] TaskForwarded = 12,
		[pbr::OriginalName("CommandState_NewCommand")] NewCommand = 13,
	}

	/// <summary>
	/// Command an agent runs. 0-22 are the numbers of Common.ConsoleCommandType, which the console casts to this type; 100 and up are internal commands and results.
	/// </summary>
	public enum CommandType {
		[pbr::OriginalName("CommandType_GetSysinfo")] GetSysinfo = 0,
		[pbr::OriginalName("CommandType_GetSysinfo", PreferredAlias = false)] GetSysInfo = 0,
		[pbr::OriginalName("CommandType_GetSysinfo", PreferredAlias = false)] Sys = 0,
		[pbr::OriginalName("CommandType_GetSysinfo", PreferredAlias = false)] HostSysInfo = 0,
		[pbr::OriginalName("CommandType_GetSysinfo", PreferredAlias = false)] AgGetSysInfo = 0,
		[pbr::OriginalName("CommandType_GetSysinfo", PreferredAlias = false)] CmdGetSysSettings = 0,
		[pbr::OriginalName("CommandType_GetNetinfo")] GetNetinfo = 1,
		[pbr::OriginalName("CommandType_GetNetinfo", PreferredAlias = false)] Net = 1,
		[pbr::OriginalName("CommandType_GetNetinfo", PreferredAlias = false)] HostNetInfo = 1,
		[pbr::OriginalName("CommandType_GetNetinfo", PreferredAlias = false)] AgGetNetInfo = 1,
		[pbr::OriginalName("CommandType_GetNetinfo", PreferredAlias = false)] CmdGetNetSettings = 1,
		[pbr::OriginalName("CommandType_GetVideoinfo")] GetVideoinfo = 2,
		[pbr::OriginalName("CommandType_GetVideoinfo", PreferredAlias = false)] Videos = 2,
		[pbr::OriginalName("CommandType_GetVideoinfo", PreferredAlias = false)] HostVideoInfo = 2,
		[pbr::OriginalName("CommandType_GetVideoinfo", PreferredAlias = false)] AgGetVideoInfo = 2,
		[pbr::OriginalName("CommandType_GetVideoinfo", PreferredAlias = false)] CmdGetVideosSettings = 2,
		[pbr::OriginalName("CommandType_GetInstallationinfo")] GetInstallationinfo = 3,
		[pbr::OriginalName("CommandType_GetInstallationinfo", PreferredAlias = false)] Products = 3,
		[pbr::OriginalName("CommandType_GetInstallationinfo", PreferredAlias = false)] HostSoftInfo = 3,
		[pbr::OriginalName("CommandType_GetInstallationinfo", PreferredAlias = false)] AgGetInstalledPkg = 3,
		[pbr::OriginalName("CommandType_GetInstallationinfo", PreferredAlias = false)] CmdGetInstallationInfo = 3,
		[pbr::OriginalName("CommandType_Install")] Install = 4,
		[pbr::OriginalName("CommandType_Install", PreferredAlias = false)] AgInstallPkg = 4,
		[pbr::OriginalName("CommandType_Uninstall")] Uninstall = 5,
		[pbr::OriginalName("CommandType_Uninstall", PreferredAlias = false)] AgUninstallPkg = 5,
		[pbr::OriginalName("CommandType_Reinstall")] Reinstall = 6,
		[pbr::OriginalName("CommandType_Reinstall", PreferredAlias = false)] AgReinstallPkg = 6,
		[pbr::OriginalName("CommandType_Reconfigure")] Reconfigure = 7,
		[pbr::OriginalName("CommandType_Reconfigure", PreferredAlias = false)] AgReconfigurePkg = 7,
		[pbr::OriginalName("CommandType_SetupProdPatch")] SetupProdPatch = 8,
		[pbr::OriginalName("CommandType_SetupProdPatch", PreferredAlias = false)] AgInstallPatch = 8,
		[pbr::OriginalName("CommandType_RunScript")] RunScript = 9,
		[pbr::OriginalName("CommandType_RunScript", PreferredAlias = false)] AgRunScript = 9,
		[pbr::OriginalName("CommandType_RunExe")] RunExe = 10,
		[pbr::OriginalName("CommandType_RunExe", PreferredAlias = false)] AgRunProgram = 10,
		[pbr::OriginalName("CommandType_Copyfiles")] Copyfiles = 11,
		[pbr::OriginalName("CommandType_Copyfiles", PreferredAlias = false)] AgMoveFiles = 11,
		[pbr::OriginalName("CommandType_SetMonitor")] SetMonitor = 12,
		[pbr::OriginalName("CommandType_SetConfig")] SetConfig = 13,
		[pbr::OriginalName("CommandType_SetConfig", PreferredAlias = false)] AgSetSettings = 13,
		[pbr::OriginalName("CommandType_RemoveConfig")] RemoveConfig = 14,
		[pbr::OriginalName("CommandType_RemoveConfig", PreferredAlias = false)] AgRemoveSettings = 14,
		[pbr::OriginalName("CommandType_InstallByDctx")] InstallByDctx = 15,
		[pbr::OriginalName("CommandType_InstallByDctx", PreferredAlias = false)] AgForceInstallPkg = 15,
		[pbr::OriginalName("CommandType_UninstallByDctx")] UninstallByDctx = 16,
		[pbr::OriginalName("CommandType_UninstallByDctx", PreferredAlias = false)] AgForceUninstallPkg = 16,
		[pbr::OriginalName("CommandType_ReinstallByDctx")] ReinstallByDctx = 17,
		[pbr::OriginalName("CommandType_ReinstallByDctx", PreferredAlias = false)] AgForceReinstallPkg = 17,
		[pbr::OriginalName("CommandType_ReconfigureByDctx")] ReconfigureByDctx = 18,
		[pbr::OriginalName("CommandType_ReconfigureByDctx", PreferredAlias = false)] AgForceReconfigurePkg = 18,
		[pbr::OriginalName("CommandType_SetupProdPatchByDctx")] SetupProdPatchByDctx = 19,
		[pbr::OriginalName("CommandType_SetupProdPatchByDctx", PreferredAlias = false)] AgForceInstallPatch = 19,
		[pbr::OriginalName("CommandType_RunScriptByDctx")] RunScriptByDctx = 20,
		[pbr::OriginalName("CommandType_RunScriptByDctx", PreferredAlias = false)] AgForceRunScript = 20,
		[pbr::OriginalName("CommandType_RunExeByDctx")] RunExeByDctx = 21,
		[pbr::OriginalName("CommandType_RunExeByDctx", PreferredAlias = false)] AgForceRunProgram = 21,
		[pbr::OriginalName("CommandType_CopyfilesByDctx")] CopyfilesByDctx = 22,
		[pbr::OriginalName("CommandType_CopyfilesByDctx", PreferredAlias = false)] AgForceMoveFiles = 22,
		[pbr::OriginalName("CommandType_ColdStart")] ColdStart = 100,
		[pbr::OriginalName("CommandType_StartProductInstall0")] StartProductInstall0 = 101,
		[pbr::OriginalName("CommandType_CmdILive")] CmdILive = 102,
		[pbr::OriginalName("CommandType_CmdConfirmationReceivedByMonitor")] CmdConfirmationReceivedByMonitor = 103,
		[pbr::OriginalName("CommandType_CmdGetChangeInstallation")] CmdGetChangeInstallation = 104,
		[pbr::OriginalName("CommandType_CmdGetInstallationInfoRequest")] CmdGetInstallationInfoRequest = 105,
		[pbr::OriginalName("CommandType_CmdInstalledProductsResult")] CmdInstalledProductsResult = 106,
		[pbr::OriginalName("CommandType_CmdSysSettingsResult")] CmdSysSettingsResult = 107,
		[pbr::OriginalName("CommandType_CmdNetSettingsResult")] CmdNetSettingsResult = 108,
		[pbr::OriginalName("CommandType_CmdVideoSettingsResult")] CmdVideoSettingsResult = 109,
		[pbr::OriginalName("CommandType_CmdInstallProductInfResult")] CmdInstallProductInfResult = 110,
		[pbr::OriginalName("CommandType_CmdInstallProductErrResult")] CmdInstallProductErrResult = 111,
		[pbr::OriginalName("CommandType_CmdUninstallProductInfResult")] CmdUninstallProductInfResult = 112,
		[pbr::OriginalName("CommandType_CmdUninstallProductErrResult")] CmdUninstallProductErrResult = 113,
		[pbr::OriginalName("CommandType_CmdReinstallProductInfResult")] CmdReinstallProductInfResult = 114,
		[pbr::OriginalName("CommandType_CmdReinstallProductErrResult")] CmdReinstallProductErrResult = 115,
		[pbr::OriginalName("CommandType_CmdReconfigureProductInfResult")] CmdReconfigureProductInfResult = 116,
		[pbr::OriginalName("CommandType_CmdReconfigureProductErrResult")] CmdReconfigureProductErrResult = 117,
		[pbr::OriginalName("CommandType_CmdInstallPatchInfResult")] CmdInstallPatchInfResult = 118,
		[pbr::OriginalName("CommandType_CmdInstallPatchErrResult")] CmdInstallPatchErrResult = 119,
		[pbr::OriginalName("CommandType_CmdRunScriptInfResult")] CmdRunScriptInfResult = 120,
		[pbr::OriginalName("CommandType_CmdRunScriptErrResult")] CmdRunScriptErrResult = 121,
		[pbr::OriginalName("CommandType_CmdRunExeInfResult")] CmdRunExeInfResult = 122,
		[pbr::OriginalName("CommandType_CmdRunExeErrResult")] CmdRunExeErrResult = 123,
		[pbr::OriginalName("CommandType_CmdCopyFilesInfResult")] CmdCopyFilesInfResult = 124,
		[pbr::OriginalName("CommandType_CmdCopyFilesErrResult")] CmdCopyFilesErrResult = 125,
		[pbr::OriginalName("CommandType_CmdSetConfigResult")] CmdSetConfigResult = 126,
		[pbr::OriginalName("CommandType_CmdRemoveConfigResult")] CmdRemoveConfigResult = 127,
	}

	/// <summary>
	/// Installer of a product; the numbers match Common.Installers.
	/// </summary>
	public enum Installer {
		[pbr::OriginalName("Installer_Msi")] Msi = 0,
		[pbr::OriginalName("Installer_None")] None = -1,
		[pbr::OriginalName("Installer_InnoSetup")] InnoSetup = 1,
		[pbr::OriginalName("Installer_Native")] Native = 2,
	}

	/// <summary>
	/// Direction of a COMMON_MESSAGE.
	/// </summary>
	public enum CommonMessageType {
		[pbr::OriginalName("CommonMessageType_Request")] Request = 0,
		[pbr::OriginalName("CommonMessageType_Answer")] Answer = 1,
	}

	/// <summary>
	/// Change of an item between two collections of installed products.
	/// </summary>
	public enum CollectChangeState {
		[pbr::OriginalName("CollectChangeState_Added")] Added = 0,
		[pbr::OriginalName("CollectChangeState_Changed")] Changed = 1,
		[pbr::OriginalName("CollectChangeState_Removed")] Removed = 2,
		[pbr::OriginalName("CollectChangeState_ChangeCreate")] ChangeCreate = 3,
		[pbr::OriginalName("CollectChangeState_ChangeUpdate")] ChangeUpdate = 4,
		[pbr::OriginalName("CollectChangeState_ChangeDelete")] ChangeDelete = 5,
	}

	/// <summary>
	/// What a task copy takes over: everything, the host list only, or the hosts that did not run it.
	/// </summary>
	public enum TASK_COPY {
		full = 0,
		hostlist = 1,
		unexecuted = 2,
	}

	/// <summary>
	/// Win32_VideoController.VideoArchitecture values.
	/// </summary>
	public enum VIDEO_ARCHITECTURE {
		VideoArchOther = 1,
		VideoArchUnknown = 2,
	}

	/// <summary>
	/// Win32_VideoController.VideoMemoryType values.
	/// </summary>
	public enum VIDEO_MEMORY_TYPE {
		VideoMemoryOther = 1,
		VideoMemoryUnknown = 2,
	}
}
