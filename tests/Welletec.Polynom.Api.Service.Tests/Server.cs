using Welletec.Polynom.Tools.Extensions;
using Xunit;
using System.Net;
using System.Net.Sockets;
using Npgsql;
using Welletec.Polynom.Api.Service.Remote;
using Welletec.Polynom.Remote.Client.Tcp;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// A blank storage in a database of its own on the throwaway server (WELLETEC_TEST_PG), named in
/// the storages file, and the application server serving it on a free loopback port as
/// Welletec.Polynom.Api.Server's Program does.
/// </summary>
public sealed class Server : IDisposable
{
    private readonly CancellationTokenSource _stop = new();
    private readonly TcpRpcServer _server;
    private readonly DatabaseConfiguration _database;

    static Server()
    {
        Welletec.Polynom.Common.Environment.DataPath = Directory.CreateTempSubdirectory("welletec_api_service_").FullName;
    }

    public Server()
    {
        var settings = new NpgsqlConnectionStringBuilder(System.Environment.GetEnvironmentVariable("WELLETEC_TEST_PG")
            ?? throw new InvalidOperationException("WELLETEC_TEST_PG is not set."));
        var name = $"welletec_api_service_{Guid.NewGuid():N}";
        lock (typeof(Server))
        {
            var storages = ConfigurationFactory.EnsureGet();
            var storage = storages.CreateStorage(name);
            storage.ProviderType = "PostgreSql";
            storage.DataSource = settings.Host;
            storage.Port = settings.Port;
            storage.InitialCatalog = name;
            storage.AuthorizationInfo = AuthorizationInfo.Create(settings.Username, string.IsNullOrEmpty(settings.Password) ? "postgres" : settings.Password);
            // Written beside and moved into place: other tests' servers read the file meanwhile,
            // and on Linux an open for writing and one for reading of the same file refuse each other.
            storages.Write(ConfigurationFactory.FileName + ".new");
            File.Move(ConfigurationFactory.FileName + ".new", ConfigurationFactory.FileName, true);
            StorageId = storage.Id;
            _database = storage.ToDatabaseConfiguration();
        }

        DatabaseServiceFactory.Create(_database).CreateBlankDatabase();

        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _server = TcpRpcServer.Create("127.0.0.1", Port.ToString(), new ApiServersideClientFactory());
        Task.Run(async () =>
        {
            while (!_stop.IsCancellationRequested)
                await _server.ProcessConnection(_stop.Token);
        });
    }

    public Guid StorageId { get; }

    public int Port { get; }

    public SessionDefinition Definition(IServiceConnection connection) =>
        SessionFactory.GetSessionDefinitions(connection).Single(d => d.StorageId == StorageId);

    /// <summary>The client's connection to this server.</summary>
    public IServiceConnection Connection()
    {
        var connection = Welletec.Polynom.Tools.Config.Factory.ServiceConnectionFactory.Create();
        connection.Address = "127.0.0.1";
        connection.Port = Port.ToString();
        return connection;
    }

    /// <summary>An anonymous client session on this server's storage.</summary>
    public ISession Open() =>
        SessionFactory.CreateAnonymous(Definition(Connection()), new SessionOptions(), ClientType.Client, false);

    public void Dispose()
    {
        _stop.Cancel();
        _server.Dispose();
        NpgsqlConnection.ClearAllPools();
        DatabaseServiceFactory.Create(_database).DropDatabase();
    }
}
