using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using NLog.Extensions.Logging;
using Proto;
using Proto.Remote;
using Proto.Remote.GrpcNet;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.MonitorService
{
    /// <summary>Start of the monitor service: a worker host (systemd or Windows service, or the console).</summary>
    public class Program
    {
        public static MonitorPGSQLEngine _dbengine = null!;
        public static IRootContext _clientrootcontext = null!;
        public static IRootContext _clientconsolerootcontext = null!;
        /// <summary>Agent messages go through the writer actors (true) or straight to the services (false).</summary>
        public static bool VariableActorPool { get; set; }
        /// <summary>Each agent's actor stops when the agent is destroyed or silent for long.</summary>
        public static bool AgentMessageRouting { get; set; } = true;

        public static void Main(string[] args) => CreateHostBuilder(args).Build().Run();

        public static IHostBuilder CreateHostBuilder(string[] args)
        {
            CommonData.RootPath = AppContext.BaseDirectory;
            CommonData.AppName = "GARVANEX.Monitor";
            return Host.CreateDefaultBuilder(args)
                .UseContentRoot(AppContext.BaseDirectory)
                .UseSystemd()
                .UseWindowsService()
                .ConfigureLogging((ctx, logging) =>
                {
                    logging.ClearProviders();
                    logging.AddNLog(Path.Combine(AppContext.BaseDirectory, "NLog.config"));
                })
                .ConfigureServices((ctx, services) =>
                {
                    services.AddSingleton<TaskResultDispenser>();
                    services.AddSingleton<MonitorServices>();
                    services.AddSingleton<ITaskResultService>(sp => sp.GetRequiredService<MonitorServices>());
                    services.AddSingleton<ITaskSendService>(sp => sp.GetRequiredService<MonitorServices>());
                    services.AddSingleton<IRegInstallService>(sp => sp.GetRequiredService<MonitorServices>());
                    services.AddSingleton<IRegisterService>(sp => sp.GetRequiredService<MonitorServices>());
                    services.AddHostedService<MonitorWorker>();
                });
        }
    }

    /// <summary>
    /// Connects to PostgreSQL, starts Proto.Remote with the dispatchers, wakes on NOTIFY (DBNotifyActor) and runs the
    /// composite ruler.
    /// </summary>
    public class MonitorWorker : BackgroundService
    {
        private readonly IServiceProvider _services;
        private readonly IConfiguration _configuration;
        private readonly ILoggerFactory _loggerFactory;
        private readonly ILogger _logger;
        private ActorSystem? _system;
        public static CompositeRulerOldy? CompositeRuler { get; private set; }

        public MonitorWorker(IServiceProvider services, IConfiguration configuration, ILoggerFactory loggerFactory)
        {
            _services = services;
            _configuration = configuration;
            _loggerFactory = loggerFactory;
            _logger = loggerFactory.CreateLogger<MonitorWorker>();
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            CommonData.ServiceProvider = _services;
            CommonData.LoggerFactory = _loggerFactory;
            CommonData.AppLogger = _logger;
            Proto.Log.SetLoggerFactory(_loggerFactory);
            var monitor = _configuration.GetSection("Monitor");
            Program.VariableActorPool = monitor.GetValue("VariableActorPool", false);
            Program.AgentMessageRouting = monitor.GetValue("AgentMessageRouting", true);
            MonitorConsoleCallbackSender.ConsoleAddress = monitor["ConsoleAddress"] ?? MonitorConsoleCallbackSender.ConsoleAddress;
            string host = monitor["Host"] ?? "127.0.0.1";
            int port = monitor.GetValue("Port", 7180);
            CommonData.ProtoPort = port;
            CommonData.MyDNSName = host;

            string settingsFile = Path.Combine(AppContext.BaseDirectory, monitor["SettingsFile"] ?? "appsettings.json");
            Program._dbengine = new MonitorPGSQLEngine(new JsonSectionService<PostgresSettings>("PostgresSettings", settingsFile), _loggerFactory);

            _system = new ActorSystem().WithRemote(RemoteConfig.BindTo(host, port).WithProtoMessages(GarvanexReflection.Descriptor));
            await _system.Remote().StartAsync();
            Program._clientrootcontext = _system.Root;
            Program._clientconsolerootcontext = _system.Root;

            var writerProps = Props.FromFunc(ctx =>
            {
                // Terminated (a child writer has stopped) is a protobuf message too: it starts no writer.
                if (ctx.Message is Google.Protobuf.IMessage message and not Terminated)
                {
                    string name = message switch { REGISTER r => r.HostName, EVENT e => e.HostName, SYS_SETTINGS s => s.HostName, NETS_SETTINGS n => n.HostName, VIDEOS_SETTINGS v => v.HostName, INSTALLED_PRODUCTS i => i.HostName, _ => "" };
                    ctx.Spawn(Props.FromProducer(() => new MonitorMessageWriter(message, name, _loggerFactory)));
                }
                else if (ctx.Message is TaskResult result)
                    _services.GetRequiredService<ITaskResultService>().AddTaskResult(result);
                return Task.CompletedTask;
            });
            var actors = new ActorsData
            {
                LoggerFactory = _loggerFactory,
                RegisterWriter = _system.Root.SpawnNamed(writerProps, "RegisterWriter"),
                AgentDataWriter = _system.Root.SpawnNamed(writerProps, "AgentDataWriter"),
                CommandResponse = _system.Root.SpawnNamed(writerProps, "CommandResponse"),
            };
            _system.Root.SpawnNamed(Props.FromProducer(() => new MonitorMessageDispather(actors)), "$1/MonitorMessageDispatherH");
            _system.Root.SpawnNamed(Props.FromProducer(() => new MonitorMessageDispather(actors)), "$1/MonitorMessageDispatherM");

            Program._dbengine.DBNotify += (sender, e) =>
            {
                if (sender is Welletec.GARVANEX.PGSQL.DBMessage message)
                    _system.Root.Spawn(Props.FromProducer(() => new DBNotifyActor(message, _loggerFactory)));
            };
            CompositeRuler = new CompositeRulerOldy(Program._dbengine, _loggerFactory);
            CompositeRuler.Start();
            _logger.LogWarning($"Монитор запущен на {host}:{port}, БД подключена: {Program._dbengine.Enabled}");

            // Tasks waiting for live agents are sent once at the start; later ones follow REGISTER and NOTIFY.
            foreach (var (hostId, _) in Program._dbengine.GetAllSheduled())
                _system.Root.Spawn(Props.FromProducer(() => new MonitorSheduleTaskSender(hostId, _loggerFactory)));

            // The console's ConsoleMonitorChecker counts the monitor as working while a MONITORCHECK reaches it between its
            // 10-second checks.
            var consoleChecker = PID.FromAddress(MonitorConsoleCallbackSender.ConsoleAddress, "$1/ConsoleMonitorChecker");
            try
            {
                while (true)
                {
                    _system.Root.Send(consoleChecker, new MONITORCHECK());
                    await Task.Delay(TimeSpan.FromSeconds(5), stoppingToken);
                }
            }
            catch (OperationCanceledException) { }
            await _system.Remote().ShutdownAsync();
            Program._dbengine.Dispose();
        }
    }
}
