/*
 * Declares patch states as single bits: All at 15 equals Applied | Superseded | Obsoleted |
 * Registered, and Unknown at 16 lies outside it.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace Welletec.GARVANEX.Grpc {

	#region Enums
	public enum PatchStates {
		[pbr::OriginalName("None")] None = 0,
		[pbr::OriginalName("Applied")] Applied = 1,
		[pbr::OriginalName("Superseded")] Superseded = 2,
		[pbr::OriginalName("Obsoleted")] Obsoleted = 4,
		[pbr::OriginalName("Registered")] Registered = 8,
		[pbr::OriginalName("All")] All = 15,
		[pbr::OriginalName("PatchStates_Unknown")] Unknown = 16,
	}

	#endregion

}
