using System.Buffers.Binary;
using System.Net.Sockets;

namespace Welletec.Polynom.Remote.Client;

/// <summary>
/// One end of a remote-call connection over a socket. A package on the wire is a 4-byte
/// little-endian length followed by that many bytes. The caller builds an outgoing package in
/// the stream from GetStream (its header included) and sends it with WritePackage; ReadPackage
/// returns the body of the next incoming package.
/// </summary>
public abstract class RpcClientBase : IDisposable
{
	private MemoryStream _writeStream = new();

	private bool _disposed;

	protected Socket ExternSocket { get; private set; }

	protected void SetSocket(Socket socket)
	{
		ExternSocket = socket;
	}

	public virtual bool Connected => ExternSocket is { Connected: true } && !_disposed;

	/// <summary>
	/// Starts a new outgoing package.
	/// </summary>
	public MemoryStream GetStream()
	{
		return _writeStream = new MemoryStream();
	}

	/// <summary>
	/// Sends the package built in the stream from GetStream.
	/// </summary>
	public void WritePackage()
	{
		var buffer = _writeStream.GetBuffer();
		var length = (int)_writeStream.Length;
		var sent = 0;
		while (sent < length)
			sent += ExternSocket.Send(buffer, sent, length - sent, SocketFlags.None);
	}

	/// <summary>
	/// Returns the body of the next package, or null when the peer has closed the connection.
	/// </summary>
	public async Task<MemoryStream> ReadPackage()
	{
		var header = await ReadExactly(sizeof(int));
		if (header == null)
			return null;
		var length = BinaryPrimitives.ReadInt32LittleEndian(header);
		if (length < 0)
			throw new InvalidDataException($"Некорректная длина пакета: {length}.");
		var body = await ReadExactly(length);
		return body == null ? null : new MemoryStream(body, 0, body.Length, false, true);
	}

	private async Task<byte[]> ReadExactly(int count)
	{
		var buffer = new byte[count];
		var received = 0;
		while (received < count)
		{
			var read = await ExternSocket.ReceiveAsync(buffer.AsMemory(received), SocketFlags.None);
			if (read == 0)
				return null;
			received += read;
		}
		return buffer;
	}

	public virtual void Dispose()
	{
		if (_disposed)
			return;
		_disposed = true;
		ExternSocket?.Dispose();
	}
}
