/*
 * Marks a client as free (0) or in use (1).
 */
namespace Welletec.Polynom.Api.Clients.Remote
{
	/// <summary>
	/// Состояние клиента доступа.
	/// </summary>
	internal enum RpcClientState
	{
		Free = 0,
		Used = 1
	}
}
