using Google.Protobuf.WellKnownTypes;
using Proto;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX.Events.Windows;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.DCTX.Events
{
    /// <summary>
    /// Watches the installations on the host: each installation event goes to the monitor, the installed-products
    /// cache is refreshed and, when it changed, the monitor is asked to take the new list.
    /// </summary>
    public abstract class EventWatcher : IActor
    {
        private readonly string _dispatcher;
        protected readonly Func<Sender, Sender> PropagateHeaders;

        protected EventWatcher(string dispatcher, Func<Sender, Sender> propagateHeaders)
        {
            _dispatcher = dispatcher;
            PropagateHeaders = propagateHeaders;
        }

        protected abstract void OnStarted(IContext context);
        protected virtual void OnStopped() { }

        public async Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started:
                    OnStarted(context);
                    break;
                case Stopped:
                    OnStopped();
                    break;
                case EVENT ev:
                    var monitor = AgentSettingsService.MonitorPID(_dispatcher);
                    context.Send(monitor, ev);
                    await DCTXCommon.UpdateInstalledProductsCacheAsync(ev, GetType().Name, true);
                    var changed = DCTXCommon.InstalledProductsCacheChanged;
                    if (changed is { Items.Count: > 0 } && DCTXCommon.InstalledProductsCache is { } cache)
                        context.Send(monitor, new INSTALLED_PRODUCTS_REQUEST
                        {
                            AgentId = AgentSettingsService.AgentId,
                            RequestId = Guid.NewGuid().ToString("D").ToUpper(),
                            RequestAt = Timestamp.FromDateTime(DateTime.UtcNow),
                            InstalledProductsCount = cache.Items.Count,
                            Difference = false,
                            Hash = DCTXCommon.GetHashCodeProducts32(cache)
                        });
                    break;
            }
        }
    }

    /// <summary>Watches the package database (dpkg or rpm) for changes.</summary>
    public class EventWatcher_Linux : EventWatcher
    {
        private FileSystemWatcher? _watcher;
        private Timer? _debounce;

        public EventWatcher_Linux(string dispatcher, Func<Sender, Sender> propagateHeaders) : base(dispatcher, propagateHeaders) { }

        protected override void OnStarted(IContext context)
        {
            string dir = Directory.Exists("/var/lib/dpkg") ? "/var/lib/dpkg" : "/var/lib/rpm";
            if (!Directory.Exists(dir)) return;
            var system = context.System;
            var self = context.Self;
            // A package operation touches the database many times; one event is sent 10 s after the last change.
            _debounce = new Timer(_ => system.Root.Send(self, new EVENT
            {
                AgentId = AgentSettingsService.AgentId,
                HostName = CommonData.Hostname,
                Source = EventSource.AeProcessStart,
                Level = EventLevel.Info,
                EventAt = Timestamp.FromDateTime(DateTime.UtcNow),
                Message = $"Изменен список установленных пакетов ({dir})"
            }));
            _watcher = new FileSystemWatcher(dir) { IncludeSubdirectories = false, EnableRaisingEvents = true };
            _watcher.Changed += (_, _) => _debounce.Change(TimeSpan.FromSeconds(10), Timeout.InfiniteTimeSpan);
        }

        protected override void OnStopped()
        {
            _watcher?.Dispose();
            _debounce?.Dispose();
        }
    }

    /// <summary>Watches the Windows Installer entries of the Application event log (InstallationWatcher).</summary>
    public class EventWatcher_Windows : EventWatcher
    {
        public EventWatcher_Windows(string dispatcher, Microsoft.Extensions.Configuration.IConfiguration configuration, Func<Sender, Sender> propagateHeaders)
            : base(dispatcher, propagateHeaders) { }

        protected override void OnStarted(IContext context) =>
            context.Spawn(Props.FromProducer(() => new InstallationWatcher()).WithSenderMiddleware(PropagateHeaders));
    }
}
