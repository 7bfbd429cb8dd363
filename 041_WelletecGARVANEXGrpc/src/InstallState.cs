/*
 * Declares installation states with protobuf wire names; Broken is 0, so an unset field reads as
 * Broken, not as Unknown, which is -1.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace Welletec.GARVANEX.Grpc {

	#region Enums
	public enum InstallState {
		[pbr::OriginalName("Broken")] Broken = 0,
		[pbr::OriginalName("NotUsed")] NotUsed = -7,
		[pbr::OriginalName("BadConfig")] BadConfig = -6,
		[pbr::OriginalName("Incomplete")] Incomplete = -5,
		[pbr::OriginalName("SourceAbsent")] SourceAbsent = -4,
		[pbr::OriginalName("MoreData")] MoreData = -3,
		[pbr::OriginalName("InvalidArgument")] InvalidArgument = -2,
		[pbr::OriginalName("Unknown")] Unknown = -1,
		/// <summary>
		/// Positive values 1 to 5 follow the negative range from -7 to -1, so the sign alone
		/// separates the two groups.
		/// </summary>
		[pbr::OriginalName("Advertised")] Advertised = 1,
		[pbr::OriginalName("Absent")] Absent = 2,
		[pbr::OriginalName("Local")] Local = 3,
		[pbr::OriginalName("Source")] Source = 4,
		[pbr::OriginalName("Default")] Default = 5,
	}

	#endregion

}
