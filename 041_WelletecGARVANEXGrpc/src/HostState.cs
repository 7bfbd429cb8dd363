using pbr = global::Google.Protobuf.Reflection;

namespace Welletec.GARVANEX.Grpc {

	#region Enums
	/// <summary>
	/// An unset state reads as Green; Gray is the only negative value.
	/// </summary>
	public enum HostState {
		[pbr::OriginalName("Green")] Green = 0,
		[pbr::OriginalName("Gray")] Gray = -1,
	}

	#endregion

}
