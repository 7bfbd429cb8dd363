using System.Net;
using System.Net.Sockets;
using Welletec.Polynom.Tools.Config.Factory;
using Welletec.Polynom.Tools.Extensions;
using Xunit;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Api.Tests;

/// <summary>
/// The client's service connection lives in an XML file in the data folder; the factory reads it back.
/// </summary>
public class ConfigurationFactoryTests : IDisposable
{
    private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "welletec_api_" + Guid.NewGuid().ToString("N"));

    public ConfigurationFactoryTests()
    {
        Environment.DataPath = _dataPath;
    }

    public void Dispose()
    {
        if (Directory.Exists(_dataPath))
            Directory.Delete(_dataPath, true);
    }

    [Fact]
    public void ServiceConnectionFactory_ReadsItsFile_AndFallsBackToDefaultsWithoutIt()
    {
        Assert.False(ServiceConnectionFactory.EnsureGet().IsValid);

        var connection = ServiceConnectionFactory.Create();
        connection.Id = Guid.NewGuid();
        connection.Name = "PolynomService";
        connection.DisplayName = "Test server";
        connection.Address = "127.0.0.1";
        connection.Port = "49123";
        connection.Write();

        var read = ServiceConnectionFactory.EnsureGet();
        Assert.Equal(connection.Id, read.Id);
        Assert.Equal("Test server", read.DisplayName);
        Assert.Equal("127.0.0.1", read.Address);
        Assert.Equal("49123", read.Port);
        Assert.True(read.IsValid);
    }

    [Fact]
    public void ServiceConnectionFactory_BrokenFile_GivesDefaults()
    {
        Directory.CreateDirectory(_dataPath);
        File.WriteAllText(ServiceConnectionFactory.FileName, "<service><Address>");

        Assert.False(ServiceConnectionFactory.EnsureGet().IsValid);
    }

    [Fact]
    public void SessionFactory_ServerNotListening_FailsWithConnectionRefused()
    {
        // A port on 127.0.0.1 that nothing listens on.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        var connection = ServiceConnectionFactory.Create();
        connection.Address = "127.0.0.1";
        connection.Port = port.ToString();

        var error = Assert.Throws<SocketException>(() => SessionFactory.GetSessionDefinitions(connection));
        Assert.Equal(SocketError.ConnectionRefused, error.SocketErrorCode);
    }
}
