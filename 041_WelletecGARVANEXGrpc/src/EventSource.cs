/*
 * Declares the event origins 0 to 8, each with a protobuf wire name; an unset field reads as Disk,
 * and 6 to 8 use an EventSource_ prefix in their wire names.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace Welletec.GARVANEX.Grpc {

	#region Enums
	public enum EventSource {
		[pbr::OriginalName("Disk")] Disk = 0,
		[pbr::OriginalName("File")] File = 1,
		[pbr::OriginalName("System")] System = 2,
		[pbr::OriginalName("Hardware")] Hardware = 3,
		[pbr::OriginalName("Software")] Software = 4,
		[pbr::OriginalName("AgentService")] AgentService = 5,
		[pbr::OriginalName("EventSource_Dctx")] Dctx = 6,
		[pbr::OriginalName("EventSource_Socep")] Socep = 7,
		[pbr::OriginalName("EventSource_AeProcessStart")] AeProcessStart = 8,
	}

	#endregion

}
