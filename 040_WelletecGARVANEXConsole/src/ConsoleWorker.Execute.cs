using Proto;
using Proto.Remote;
using Proto.Remote.GrpcNet;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Communication;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.Console
{
    public partial class ConsoleWorker
    {
        /// <summary>
        /// Starts the console's actor systems: the listener on CommonData.ProtoPort (7182), whose first actor
        /// "$1" is the ConsoleSupervisor (so peers reach "$1/ConsoleMessageDispather"), and the client system
        /// that sends to the monitor and agents; then greets the monitor and serves the monitor's pipe.
        /// </summary>
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            try
            {
                var bindHost = Environment.GetEnvironmentVariable("GARVANEX_PROTO_HOST") ?? "127.0.0.1";
                consoleListenerSystem = new ActorSystem().WithRemote(
                    RemoteConfig.BindTo(bindHost, CommonData.ProtoPort).WithProtoMessages(GarvanexReflection.Descriptor));
                await consoleListenerSystem.Remote().StartAsync();
                Program._console = consoleListenerSystem.Root.WithSenderMiddleware(PropagateHeaders);
                Program._console.SpawnNamed(Props.FromProducer(CreateConsoleSupervisor).WithSenderMiddleware(PropagateHeaders), "$1");

                clientsystem = new ActorSystem().WithRemote(
                    RemoteConfig.BindTo(bindHost, 0).WithProtoMessages(GarvanexReflection.Descriptor));
                await clientsystem.Remote().StartAsync();
                Program._clientrootcontext = clientsystem.Root.WithSenderMiddleware(PropagateHeaders);
                EventSubscribe();
                _logger.LogInformation($"Proto.Actor: консоль слушает {bindHost}:{CommonData.ProtoPort}");
            }
            catch (Exception ex)
            {
                _logger.LogError("ConsoleWorker: не удалось запустить систему акторов: " + ex.Message);
            }

            _ = SayHello();
            try
            {
                await _namedPipeServer.StartAsync(stoppingToken);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _logger.LogWarning("ConsoleWorker: канал монитора недоступен: " + ex.Message);
            }
            try { await Task.Delay(Timeout.Infinite, stoppingToken); } catch (OperationCanceledException) { }
        }
    }
}
