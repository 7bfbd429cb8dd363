using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Proto;
using Proto.Remote;
using Proto.Remote.GrpcNet;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.LinuxUpdater.Actors;
using Welletec.GARVANEX.LinuxUpdater.Static;

namespace Welletec.GARVANEX.LinuxUpdater
{
    public static class Program
    {
        public static ILogger Logger { get; set; } = LoggerFactory.Create(b => b.AddSimpleConsole(o => { o.TimestampFormat = "HH:mm:ss "; o.SingleLine = true; })).CreateLogger("LinuxUpdater");
        /// <summary>Хост монитора и консоли</summary>
        public static string MonitorHost { get; set; } = string.Empty;
        /// <summary>Порт HTTP-точки консоли для обновлений (HttpForUpdater)</summary>
        public static int ConsolePort { get; set; } = 7184;
        /// <summary>Папка для скачанных обновлений агента (создается при чтении)</summary>
        public static string DownloadedUpdatesPath { get { Directory.CreateDirectory(_downloadedUpdatesPath); return _downloadedUpdatesPath; } set => _downloadedUpdatesPath = value; }
        static string _downloadedUpdatesPath = Path.Combine(Path.GetTempPath(), "Updates");
        /// <summary>Признак идущей установки (чтобы не запускать ее дважды)</summary>
        public static bool UpdateInProgress { get; set; }

        public static void WriteLog(string message, LogLevel level) => Logger.Log(level, message);

        /// <summary>Settings: appsettings.json beside the program.</summary>
        public static async Task Main()
        {
            var settings = new ConfigurationBuilder().AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"), true).Build();
            MonitorHost = settings["MonitorHost"] ?? string.Empty;
            ConsolePort = settings.GetValue("ConsolePort", ConsolePort);
            if (!string.IsNullOrEmpty(settings["DownloadedUpdatesPath"])) DownloadedUpdatesPath = settings["DownloadedUpdatesPath"]!;

            var system = new ActorSystem().WithRemote(RemoteConfig.BindTo(settings["Host"] ?? "127.0.0.1", settings.GetValue("Port", 7186))
                .WithProtoMessages(GarvanexReflection.Descriptor));
            await system.Remote().StartAsync();
            var fileType = OperatingSystem.IsWindows() ? FileType.msi
                : CommonLinux.LinuxInfo.OSFamily == "altlinux" ? FileType.altrpm
                : CommonLinux.LinuxInfo.PackageExtension == "rpm" ? FileType.rpm : FileType.deb;
            var updater = system.Root.Spawn(Props.FromProducer(() => new UpdaterSupervisor(fileType)));
            WriteLog($"--- Start Linux updater ({fileType}) ---", LogLevel.Information);

            var stop = new TaskCompletionSource();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.TrySetResult(); };
            using var timer = new PeriodicTimer(TimeSpan.FromMinutes(settings.GetValue("CheckIntervalMinutes", 30)));
            do system.Root.Send(updater, new TellRequestSources());
            while (await Task.WhenAny(timer.WaitForNextTickAsync().AsTask(), stop.Task) != stop.Task);
            WriteLog("--- Stop Linux updater ---", LogLevel.Information);
            await system.Remote().ShutdownAsync();
        }
    }

    /// <summary>Проверка версии -> сравнение с агентом -> загрузка -> установка пакета</summary>
    public class UpdaterSupervisor : IActor
    {
        readonly FileType _fileType;
        PID? _checker, _comparer, _loader, _applicator;

        public UpdaterSupervisor(FileType fileType) => _fileType = fileType;

        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started:
                    _checker = context.Spawn(Props.FromProducer(() => new UpdateChecker(_fileType)));
                    _comparer = context.Spawn(Props.FromProducer(() => new VersionComparer()));
                    _loader = context.Spawn(Props.FromProducer(() => new UpdateLoader()));
                    _applicator = context.Spawn(Props.FromProducer(() => _fileType switch
                    {
                        FileType.msi => new UpdateApplicatorMSI(),
                        FileType.deb => new UpdateApplicatorDEB(),
                        _ => (IActor)new UpdateApplicatorRPM()
                    }));
                    break;
                case TellRequestSources msg: context.Send(_checker!, msg); break;
                case NewVersion msg: context.Send(_comparer!, msg); break;
                case TellLoadFile msg: context.Send(_loader!, msg); break;
                case TellMakeUpdate msg: context.Send(_applicator!, msg); break;
            }
            return Task.CompletedTask;
        }
    }
}
