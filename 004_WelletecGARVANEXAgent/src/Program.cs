using System.Reflection;
using NLog.Extensions.Logging;
using Proto;
using Welletec.GARVANEX.Agent.Actors;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX;
using Welletec.GARVANEX.DCTX.Collectors;
using Welletec.GARVANEX.DCTX.Executers;

namespace Welletec.GARVANEX.Agent
{
    /// <summary>Start of the agent: a worker host (systemd or Windows service, or the console) running AgentWorker.</summary>
    public class Program
    {
        public static IRootContext _clientrootcontext = null!;
        public static PID? AgentShedulerPID { get; set; }
        /// <summary>Tasks being executed now.</summary>
        public static int ActiveTaskCounter;
        /// <summary>Set once the agent agreed to be updated: no new task starts.</summary>
        public static bool LockExecutersForUpdate { get; set; }
        /// <summary>The first REGISTER after the start says so.</summary>
        public static bool OnStartup { get; set; } = true;

        public static void Main(string[] args) => CreateHostBuilder(args).Build().Run();

        public static IHostBuilder CreateHostBuilder(string[] args)
        {
            CommonData.RootPath = AppContext.BaseDirectory;
            CommonData.AppName = "GARVANEX.Agent";
            CommonData.AppVersion = Assembly.GetExecutingAssembly().GetName().Version;
            return Host.CreateDefaultBuilder(args)
                .UseContentRoot(AppContext.BaseDirectory)
                .UseSystemd()
                .UseWindowsService()
                .ConfigureLogging(logging =>
                {
                    logging.ClearProviders();
                    logging.AddNLog(Path.Combine(AppContext.BaseDirectory, "NLog.config"));
                })
                .ConfigureServices((ctx, services) =>
                {
                    AgentProtoExtensions.BindHost = ctx.Configuration["Agent:Host"] ?? AgentProtoExtensions.BindHost;
                    services.AddSingleton(sp => new AgentSettingsTwoStorage(sp.GetRequiredService<ILoggerFactory>().CreateLogger<AgentSettingsTwoStorage>(), CommonData.AppVersion!));
                    services.AddSingleton<TaskMonitor>();
                    services.AddHostedService<AgentWorker>();
                });
        }

        /// <summary>
        /// Sets the collectors and executers of the platform going and starts the work of the actors (the guardian
        /// already runs the dispatcher, the scheduler and the watchers).
        /// </summary>
        public static Task StartProgram(string mode, PID guardian, ActorSystem clientsystem)
        {
            var loggerFactory = CommonData.LoggerFactory;
            var configuration = CommonData.ServiceProvider.GetRequiredService<IConfiguration>();
            var hostname = configuration["Agent:Hostname"];
            if (!string.IsNullOrEmpty(hostname))
                CommonData.Hostname = hostname;
            DCTXCommon.SenderContext = _clientrootcontext;
            DCTXCommon.Collector ??= OperatingSystem.IsWindows() ? new Collector_Windows(loggerFactory, configuration) : new Collector_Linux(loggerFactory, configuration);
            DCTXCommon.Executer ??= OperatingSystem.IsWindows() ? new Executer_Windows(DCTXCommon.Collector, loggerFactory) : new Executer_Linux(DCTXCommon.Collector, loggerFactory);
            DCTXCommon.GetInstallService ??= new GetInstallService(DCTXCommon.Collector, loggerFactory);
            CommonData.LogWarning($"Агент {AgentSettingsService.AgentId} запущен ({mode}): {guardian}, монитор {AgentSettingsService.AgentSettings.MonitorHost}:7180");
            return Task.CompletedTask;
        }

        /// <summary>The agent agrees to be updated only while it runs no task; from then on it takes no new ones.</summary>
        public static bool OfferToUpdate(bool busy)
        {
            if (busy) return false;
            LockExecutersForUpdate = true;
            return true;
        }
    }
}
