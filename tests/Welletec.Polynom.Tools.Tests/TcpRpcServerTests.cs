using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Welletec.Polynom.Remote.Client;
using Welletec.Polynom.Remote.Client.Tcp;
using Xunit;

namespace Welletec.Polynom.Tools.Tests;

public class TcpRpcServerTests
{
    /// <summary>Answers every package with its text upper-cased, until the client leaves.</summary>
    private sealed class UpperCaseClient(RpcServersideClient rpc) : ServersideClient
    {
        public override async Task ProcessConnection()
        {
            while (rpc.Connected)
            {
                var request = await rpc.ReadPackage();
                if (request == null)
                    break;
                var response = rpc.GetStream();
                response.Write(new byte[4]);
                response.Write(Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(request.ToArray()).ToUpperInvariant()));
                BinaryPrimitives.WriteInt32LittleEndian(response.GetBuffer(), (int)response.Length - 4);
                rpc.WritePackage();
            }
            rpc.Disconnect();
        }

        public override void Dispose() => rpc.Dispose();
    }

    private sealed class UpperCaseFactory : ServersideClientFactory
    {
        public override ServersideClient CreateServersideClient(RpcServersideClient rpcServersideClient) => new UpperCaseClient(rpcServersideClient);
    }

    private static async Task<string> Call(NetworkStream stream, string text)
    {
        var body = Encoding.UTF8.GetBytes(text);
        var package = new byte[4 + body.Length];
        BinaryPrimitives.WriteInt32LittleEndian(package, body.Length);
        body.CopyTo(package, 4);
        await stream.WriteAsync(package);
        var header = new byte[4];
        await stream.ReadExactlyAsync(header);
        var answer = new byte[BinaryPrimitives.ReadInt32LittleEndian(header)];
        await stream.ReadExactlyAsync(answer);
        return Encoding.UTF8.GetString(answer);
    }

    [Fact]
    public async Task Server_AcceptsAClient_AndCarriesCallsOverLoopback()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        using var server = TcpRpcServer.Create("127.0.0.1", port.ToString(), new UpperCaseFactory());
        using var cancellation = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        var accepting = server.ProcessConnection(cancellation.Token);

        using var client = new TcpClient();
        await client.ConnectAsync(IPAddress.Loopback, port, cancellation.Token);
        await accepting;
        var stream = client.GetStream();
        Assert.Equal("HELLO", await Call(stream, "hello"));
        Assert.Equal("ПРИВЕТ ЕЩЁ РАЗ", await Call(stream, "привет ещё раз"));
    }

    [Fact]
    public async Task Server_KeepsServing_WhenAClientDropsTheConnectionMidPackage()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        using var server = TcpRpcServer.Create("127.0.0.1", port.ToString(), new UpperCaseFactory());
        using var cancellation = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        var accepting = server.ProcessConnection(cancellation.Token);
        using (var dropped = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
        {
            await dropped.ConnectAsync(IPAddress.Loopback, port, cancellation.Token);
            await accepting;
            await dropped.SendAsync(new byte[] { 5, 0 }, SocketFlags.None, cancellation.Token);
            // The peer goes away abruptly (a reset), so the handler's read fails.
            dropped.LingerState = new LingerOption(true, 0);
        }
        await Task.Delay(500);

        accepting = server.ProcessConnection(cancellation.Token);
        using var client = new TcpClient();
        await client.ConnectAsync(IPAddress.Loopback, port, cancellation.Token);
        await accepting;
        Assert.Equal("HELLO", await Call(client.GetStream(), "hello"));
    }
}
