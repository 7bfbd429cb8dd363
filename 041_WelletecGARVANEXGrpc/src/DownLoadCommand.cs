using pbr = global::Google.Protobuf.Reflection;

namespace Welletec.GARVANEX.Grpc {

	#region Enums
	/// <summary>
	/// Open is zero, so a message with no command set reads as Open.
	/// </summary>
	public enum DownLoadCommand {
		[pbr::OriginalName("Open")] Open = 0,
		[pbr::OriginalName("GetNext")] GetNext = 1,
		[pbr::OriginalName("GetAgain")] GetAgain = 2,
		[pbr::OriginalName("Close")] Close = 3,
		[pbr::OriginalName("Data")] Data = 4,
	}

	public enum SCRIPT_SOURCE {
		upload = 0,
		repo = 1,
		text = 2,
	}

	#endregion

}
