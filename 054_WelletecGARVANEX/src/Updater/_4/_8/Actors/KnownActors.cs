/*
 * Defines a client's connection state and a choice among three .NET runtime kinds.
 */
namespace Welletec.GARVANEX.Updater._4._8.Actors
{
	public enum ClientStatus
	{
		Disconnected,
		Connecting,
		Connected
	}

	public enum DotnetType
	{
		AspNetCore,
		NETCore,
		WindowsDesktop
	}
}
