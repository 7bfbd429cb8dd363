using Welletec.Polynom.Api.Service.ExternalAuthorization;
using Welletec.Polynom.Api.Service.Remote;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Remote.Client.Tcp;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Config.Factory;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Api.Server;

/// <summary>
/// Starts the application server: reads the service configuration (Service.xml: address and port,
/// 127.0.0.1:49001 when absent) and the storages (Storages.xml) from the data folder, checks that
/// each storage opens, runs the external-authorization consumers and serves sessions over TCP
/// until Ctrl+C or SIGTERM. The only argument, when given, is the data folder.
/// </summary>
public static class Program
{
    public static async Task<int> Main(string[] args)
    {
        if (args.Length > 0)
            Common.Environment.DataPath = Path.GetFullPath(args[0]);

        var serviceConfiguration = ServiceConfigurationFactory.EnsureGet();
        var configuration = ConfigurationFactory.EnsureGet();

        foreach (var storage in configuration.Storages)
        {
            var driver = DatabaseServiceFactory.CreateDriver(storage.ToDatabaseConfiguration());
            var opened = DatabaseToolsFactory.Create(driver).TryCheckConnection();
            Logger.Current.Info($"Storage {storage.Name}: {(opened ? "opened" : "cannot be opened")}");
        }

        var stop = new CancellationTokenSource();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Cancel(); };
        AppDomain.CurrentDomain.ProcessExit += (_, _) => stop.Cancel();

        using var server = TcpRpcServer.Create(serviceConfiguration.Address, serviceConfiguration.Port, new ApiServersideClientFactory());
        Console.WriteLine($"Polynom application server on {serviceConfiguration.Address}:{serviceConfiguration.Port}");

        var externalAuthorization = new ExternalAuthorizationProcessor().DoWorkAsync(stop.Token);

        while (!stop.IsCancellationRequested)
            await server.ProcessConnection(stop.Token);

        await externalAuthorization;
        return 0;
    }
}
