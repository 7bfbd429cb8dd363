namespace Welletec.Polynom.Remote.Client.Tcp;

public static class TcpRpcSettings
{
	/// <summary>
	/// Backlog of connections waiting to be accepted.
	/// </summary>
	public const int MaxConnections = 100;
}
