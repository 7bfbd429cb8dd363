// Stand-in for Topshelf's HostFactory (Topshelf is not served by NuGet here): runs the configured service in the
// console - WhenStarted at once, WhenStopped on Ctrl+C or end of standard input - and returns an exit code.
// Service-manager settings (account, start mode, recovery, timeouts) are kept but have no effect in the console.
using Topshelf.Logging;
using Topshelf.Runtime;

namespace Topshelf
{
    public enum TopshelfExitCode
    {
        Ok = 0, ServiceAlreadyInstalled = 1242, ServiceNotInstalled = 1243, ServiceAlreadyRunning = 1056,
        ServiceNotRunning = 1062, ServiceControlRequestFailed = 1064, AbnormalExit = 1067, SudoRequired = 2, NotRunningOnWindows = 11
    }

    public static class HostFactory
    {
        public static TopshelfExitCode Run(Action<HostConfigurator> configure)
        {
            var host = new HostConfigurator();
            configure(host);
            var log = host.LogWriter;
            if (host.Factory == null) { log.Error("No service was configured"); return TopshelfExitCode.AbnormalExit; }
            try
            {
                using var stop = new ManualResetEventSlim();
                ConsoleCancelEventHandler onCancel = (_, e) => { e.Cancel = true; stop.Set(); };
                Console.CancelKeyPress += onCancel;
                var service = host.Factory(host.Settings);
                log.Info($"Starting {host.Settings.ServiceName}: {host.Settings.Description}");
                service.Start();
                log.Info($"The {host.Settings.ServiceName} service is now running, press Control+C to exit.");
                new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Set(); }) { IsBackground = true }.Start();
                stop.Wait();
                Console.CancelKeyPress -= onCancel;
                log.Info($"Stopping the {host.Settings.ServiceName} service");
                service.Stop();
                return TopshelfExitCode.Ok;
            }
            catch (Exception ex)
            {
                log.Error(ex.ToString());
                host.ExceptionCallback?.Invoke(ex);
                return TopshelfExitCode.AbnormalExit;
            }
        }
    }

    public class HostConfigurator
    {
        internal HostSettings Settings { get; } = new HostSettings();
        internal Func<HostSettings, (Action Start, Action Stop)>? Factory { get; private set; }
        internal Action<Exception>? ExceptionCallback { get; private set; }
        internal LogWriter LogWriter { get; set; } = new LogWriter(null);

        public void Service<T>(Action<ServiceConfigurator<T>> configure) where T : class
        {
            var s = new ServiceConfigurator<T>();
            configure(s);
            Factory = settings =>
            {
                var instance = s.Factory!(settings);
                return (() => s.Started?.Invoke(instance), () => s.Stopped?.Invoke(instance));
            };
        }

        public void RunAsLocalSystem() => Settings.Account = "LocalSystem";
        public void StartAutomatically() => Settings.StartMode = "Automatic";
        public void SetStartTimeout(TimeSpan timeout) => Settings.StartTimeout = timeout;
        public void SetStopTimeout(TimeSpan timeout) => Settings.StopTimeout = timeout;
        public void SetDescription(string description) => Settings.Description = description;
        public void SetDisplayName(string name) => Settings.DisplayName = name;
        public void SetServiceName(string name) => Settings.ServiceName = name;
        public void EnableServiceRecovery(Action<ServiceRecoveryConfigurator> configure) => configure(Settings.Recovery);
        public void OnException(Action<Exception> callback) => ExceptionCallback = callback;
    }

    public class ServiceConfigurator<T> where T : class
    {
        internal Func<HostSettings, T>? Factory { get; private set; }
        internal Action<T>? Started { get; private set; }
        internal Action<T>? Stopped { get; private set; }
        public void ConstructUsing(Func<HostSettings, T> factory) => Factory = factory;
        public void WhenStarted(Action<T> start) => Started = start;
        public void WhenStopped(Action<T> stop) => Stopped = stop;
    }

    public class ServiceRecoveryConfigurator
    {
        public bool CrashOnly { get; private set; }
        public List<int> RestartDelaysMinutes { get; } = new();
        public int ResetPeriodDays { get; private set; }
        public void OnCrashOnly() => CrashOnly = true;
        public void RestartService(int delayInMinutes) => RestartDelaysMinutes.Add(delayInMinutes);
        public void SetResetPeriod(int days) => ResetPeriodDays = days;
    }
}

namespace Topshelf.Runtime
{
    /// <summary>The service's names and its service-manager settings, as the configurator set them.</summary>
    public class HostSettings
    {
        public string ServiceName { get; set; } = "service";
        public string DisplayName { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string Account { get; set; } = string.Empty;
        public string StartMode { get; set; } = string.Empty;
        public TimeSpan StartTimeout { get; set; } = TimeSpan.FromSeconds(10);
        public TimeSpan StopTimeout { get; set; } = TimeSpan.FromSeconds(10);
        public Topshelf.ServiceRecoveryConfigurator Recovery { get; } = new();
    }
}
