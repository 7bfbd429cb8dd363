/*
 * Declares two enums: DownLoadCommand, whose numbers 0 to 11 each map to a protobuf wire name, and
 * SCRIPT_SOURCE, a plain enum with no wire names.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace Welletec.GARVANEX.Grpc {

	#region Enums
	public enum DownLoadCommand {
		[pbr::OriginalName("Open")] Open = 0,
		[pbr::OriginalName("GetNext")] GetNext = 1,
		[pbr::OriginalName("GetAgain")] GetAgain = 2,
		[pbr::OriginalName("Close")] Close = 3,
		[pbr::OriginalName("Data")] Data = 4,
		[pbr::OriginalName("DownLoadCommand_Rrequest")] Rrequest = 5,
		[pbr::OriginalName("DownLoadCommand_Rready")] Rready = 6,
		[pbr::OriginalName("DownLoadCommand_Rstart")] Rstart = 7,
		[pbr::OriginalName("DownLoadCommand_Copy")] Copy = 8,
		[pbr::OriginalName("DownLoadCommand_Copyfromstart")] Copyfromstart = 9,
		[pbr::OriginalName("DownLoadCommand_CopyResend")] CopyResend = 10,
		[pbr::OriginalName("DownLoadCommand_CopyWaiting")] CopyWaiting = 11,
	}

	public enum SCRIPT_SOURCE {
		upload = 0,
		repo = 1,
		text = 2,
		/// <summary>
		/// ScriptUploaded, ScriptRepository and Editor are aliases equal to 0, 1 and 2, so they
		/// compare equal to upload, repo and text.
		/// </summary>
		ScriptUploaded = upload,
		ScriptRepository = repo,
		Editor = text,
		File = 3,
		Unknown = -1, // used by the GARVANEX console (040)
	}

	#endregion

}
