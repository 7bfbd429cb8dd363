/*
 * Declares four event severities, 0 to 3, with Info as the zero value that an unset field reads
 * as.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace Welletec.GARVANEX.Grpc {

	#region Enums
	public enum EventLevel {
		[pbr::OriginalName("Info")] Info = 0,
		[pbr::OriginalName("Warning")] Warning = 1,
		[pbr::OriginalName("Error")] Error = 2,
		[pbr::OriginalName("EventLevel_Debug")] Debug = 3,
	}

	#endregion

}
