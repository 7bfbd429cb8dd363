/*
 * Runs as a Proto.Actor actor that watches the Windows Application event log and forwards selected
 * MsiInstaller entries to its parent as EVENT messages. Handling Started opens the log and
 * subscribes to new entries, and Stopped unsubscribes and disposes it. New entries arrive through
 * the log's callback, which sends using the context saved at Started, so nothing is forwarded
 * until Started has been handled.
 */
using Proto;
using System.Diagnostics;
using Welletec.GARVANEX.Grpc;
using Google.Protobuf.WellKnownTypes;
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.DCTX.Events.Windows
{
    public class InstallationWatcher : IActor
    {
        private EventLog log { get; set; }

        private IContext? selfcontext { get; set; }

        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started _:
                    // Kept because the entry callback runs outside ReceiveAsync and has no context
                    // of its own.
                    selfcontext = context;
                    log = new EventLog("Application");
                    log.EnableRaisingEvents = true;
                    log.EntryWritten += log_EntryWritten;
                    break;

                case Stopped _:
                    log.EnableRaisingEvents = false;
                    log.EntryWritten -= log_EntryWritten;
                    log?.Dispose();
                    log = null;
                    break;
            }
            return Task.CompletedTask;
        }

        private void log_EntryWritten(object sender, EntryWrittenEventArgs e)
        {
            // Entries generated more than 60 minutes before now are ignored; for example, one
            // stamped 61 minutes ago is dropped.
            if (e.Entry.Source.Equals("MsiInstaller") && (e.Entry.TimeGenerated > DateTime.Now.AddMinutes(-60)))
            {
                var ok = false;
                var level = EventLevel.Debug;
                // IDs 11724, 11728 and 11707 are sent at Debug, and 11725, 11729 and 11708 at
                // Error. Any other ID leaves ok false, so nothing is sent.
                switch (e.Entry.InstanceId)
                {
                    case 11724:
                    case 11728:
                        ok = true;
                        break;

                    case 11725:
                    case 11729:
                        ok = true;
                        level = EventLevel.Error;
                        break;

                    case 11707:
                        ok = true;
                        break;

                    case 11708:
                        ok = true;
                        level = EventLevel.Error;
                        break;
                }

                if (ok)
                    selfcontext?.Send(selfcontext.Parent, new EVENT()
                    {
                        AgentId = AgentSettingsService.AgentId,
                        Source = EventSource.Socep,
                        Level = level,
                        EventAt = Timestamp.FromDateTime(e.Entry.TimeGenerated.ToUniversalTime()),
                        Message = $"{e.Entry.Message}\" пользователем {e.Entry.UserName} в {e.Entry.TimeGenerated}",
                        HostName = CommonData.Hostname
                    });
            }
        }
    }
}
