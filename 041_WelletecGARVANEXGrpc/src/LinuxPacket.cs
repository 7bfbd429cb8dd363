/*
 * Declares package formats mapped to protobuf wire names; PackageDeb and PackageRpm alias Deb and
 * Rpm.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace Welletec.GARVANEX.Grpc {

	#region Enums
	public enum LinuxPacket {
		[pbr::OriginalName("Undefined")] Undefined = 0,
		[pbr::OriginalName("Deb")] Deb = 1,
		[pbr::OriginalName("Rpm")] Rpm = 2,
		[pbr::OriginalName("Alt")] Alt = 3,
		[pbr::OriginalName("Win")] Win = 4,
		[pbr::OriginalName("Another")] Another = 5,
		[pbr::OriginalName("Deb", PreferredAlias = false)] PackageDeb = 1,
		[pbr::OriginalName("Rpm", PreferredAlias = false)] PackageRpm = 2,
		/// <summary>
		/// Tgz and UNKNOWN carry no OriginalName, unlike every other member.
		/// </summary>
		Tgz = 6,
		UNKNOWN = -1,
	}

	#endregion

}
