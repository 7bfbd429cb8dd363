using Welletec.GARVANEX.Updater._4._8.Actors;
using NLog;
using System;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using Topshelf;
using Topshelf.Runtime;

namespace Welletec.GARVANEX.Updater_4_8
{
  public static class Program
  {
    public static ILogger Logger { get; private set; }
    public static Akka.Actor.ActorSystem UpdaterActorSystem { get; private set; }

    // строка сообщения хоста DataHost
    public static string MonitorHost { get; set; } = string.Empty;
    /// <summary>Порт HTTP-точки консоли для обновлений (HttpForUpdater)</summary>
    public static int ConsolePort { get; set; } = 7184;
    /// <summary>Путь для временного размещения скачанных обновлений агента</summary>
    public static string DownloadedUpdatesPath {
      get 
      {
        // Reading the property creates the folder if it is missing, so callers can write into the
        // returned path at once. The path must be set before the first read; Main does this at
        // startup.
        if(!Directory.Exists(_downloadedUpdatesPath)) Directory.CreateDirectory(_downloadedUpdatesPath);
        return _downloadedUpdatesPath; 
      }
      set
      {
        _downloadedUpdatesPath = value;
      }
    }

    private static string _downloadedUpdatesPath = string.Empty;

    /// <summary>Признак запуска обновления (чтобы не запушивать обновление два раза подряд)</summary>
    public static bool UpdateInProgress { get; set; } = false;

    private static void Main()
    {
      // NLog.config is loaded from the folder of the executable rather than the working directory,
      // because a Windows service does not start in its install folder.
      LogManager.Configuration = new NLog.Config.XmlLoggingConfiguration(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "NLog.config"));
      var loggerFactory = LogManager.LogFactory;
      Logger = loggerFactory.GetCurrentClassLogger();

      var ver = Assembly.GetExecutingAssembly().GetName().Version;
      Logger.Info($"--- Start Updater ({ver}) ---");
      // The temp folder depends on the account running the process, so the service and an
      // interactive run can resolve different paths.
      DownloadedUpdatesPath = Path.Combine(Path.GetTempPath(), "Updates");
      Logger.Info("DownloadedUpdatesPath: '" + DownloadedUpdatesPath + "'");
      // updater.json beside the program: MonitorHost and ConsolePort
      var settingsPath = Path.Combine(AppContext.BaseDirectory, "updater.json");
      if (File.Exists(settingsPath))
      {
        var settings = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(settingsPath));
        MonitorHost = (string)settings?["MonitorHost"] ?? MonitorHost;
        ConsolePort = (int?)settings?["ConsolePort"] ?? ConsolePort;
      }

      var exitCode = HostFactory.Run(x =>
      {                                        
        x.UseNLog(loggerFactory);
        x.Service<Welletec.GARVANEX.Updater._4._8.Worker>(
          s =>
          {
            s.ConstructUsing(
              name => new Welletec.GARVANEX.Updater._4._8.Worker(loggerFactory));
            // the start and stop methods for the service
            s.WhenStarted(tc => tc.Start());
            s.WhenStopped(tc => tc.Stop());
          });
        // use LocalSystem credentials to run the service on a machine
        x.RunAsLocalSystem();
        x.StartAutomatically(); // Start the service automatically
        x.SetStartTimeout(new TimeSpan(0, 1, 0)); // timeout waiting for the service to start (default 10 seconds)
        x.SetStopTimeout(new TimeSpan(0, 2, 0)); // timeout waiting for the service to stop (default 10 seconds)
        x.SetDescription("WELLETEC. Служба обновления агента Центра Обслуживания Комплекса v5.1"); //Описание службы
        x.SetDisplayName("WELLETEC. Служба обновления агента Центра Обслуживания Комплекса v5.1"); //Название службы которое отображается в сервис менеджере
        x.SetServiceName("Welletec-GARVANEX-Updater-v5.1"); //Имя службы  
        #region Восстановление службы в случае сбоя
        // With OnCrashOnly, the recovery actions run only after an abnormal exit, not after a
        // normal stop.
        x.EnableServiceRecovery(r =>
        {
          // restart the service after 0, 1 and 2 minutes
          r.OnCrashOnly();
          // Each call adds the next action in order: the first failure restarts at once, the
          // second after 1 minute and the third after 2. SetResetPeriod(1) clears the failure
          // count after one day.
          r.RestartService(0);
          r.RestartService(1);
          r.RestartService(2);
          // set the reset interval to one day
          r.SetResetPeriod(1);
        });
        #endregion
        // Отлавливаем ошибки сервиса и записываем в лог.
        x.OnException((ex) =>
        {
          Logger.Error(ex);
        });
      });     
      // exitCode is a Topshelf enum; converting it with its own type code yields the underlying
      // integer, which becomes the process exit code.
      int exitCodeValue = (int)Convert.ChangeType(exitCode, exitCode.GetTypeCode());
      Logger.Info($"--- Service stoped. ExitCode: {exitCodeValue} ---");
      Environment.ExitCode = exitCodeValue;
    }

    /// <summary>Проверка наличия строки подключения к DataHost</summary>
    /// <returns>Успешный результат проверки</returns>
    public static bool CheckMonitorHost()
    {
      if (string.IsNullOrEmpty(MonitorHost))
      {
        // выполним поиск активных DataHost
        Welletec.GARVANEX.Updater._4._8.Actors.Static.UpdaterNetwork.SearchMonitor();
      }
      // MonitorHost is read again because the search may have filled it in.
      if (string.IsNullOrEmpty(MonitorHost)) return false;
      else return true;
    }
  }
}
