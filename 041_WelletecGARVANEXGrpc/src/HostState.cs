/*
 * Declares host states mapped to protobuf wire names, ranging from HOST_MONITORING_UNAVAILABLE at
 * -8 to PreUpdate at 5.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace Welletec.GARVANEX.Grpc {

	#region Enums
	/// <summary>
	/// An unset state reads as Green; negative values are hosts out of reach.
	/// </summary>
	public enum HostState {
		[pbr::OriginalName("Green")] Green = 0,
		[pbr::OriginalName("Gray")] Gray = -1,
		[pbr::OriginalName("HostState_Off")] Off = -2,
		[pbr::OriginalName("HostState_Lost")] Lost = -3,
		[pbr::OriginalName("HostState_Destroyed")] Destroyed = -4,
		[pbr::OriginalName("HostState_Unknown")] Unknown = -5,
		/// <summary>
		/// UNKNOW, ONLINE and Ilive are secondary aliases that share number and wire name with
		/// Unknown, Online and ILive; code that compares names rather than values may see either
		/// spelling.
		/// </summary>
		[pbr::OriginalName("HostState_Unknown", PreferredAlias = false)] UNKNOW = -5,
		[pbr::OriginalName("HostState_Undefined")] Undefined = -6,
		[pbr::OriginalName("HostState_StnUnknown")] StnUnknown = -7,
		[pbr::OriginalName("HostState_HostMonitoringUnavailable")] HOST_MONITORING_UNAVAILABLE = -8,
		/// <summary>
		/// Online at 1 is distinct from Green at 0, so a check for Green misses hosts reported as
		/// Online.
		/// </summary>
		[pbr::OriginalName("HostState_Online")] Online = 1,
		[pbr::OriginalName("HostState_Online", PreferredAlias = false)] ONLINE = 1,
		[pbr::OriginalName("HostState_WorkOnline")] WorkOnline = 2,
		[pbr::OriginalName("HostState_ILive")] ILive = 3,
		[pbr::OriginalName("HostState_ILive", PreferredAlias = false)] Ilive = 3,
		[pbr::OriginalName("HostState_Iready")] Iready = 4,
		[pbr::OriginalName("HostState_PreUpdate")] PreUpdate = 5,
	}

	#endregion

}
