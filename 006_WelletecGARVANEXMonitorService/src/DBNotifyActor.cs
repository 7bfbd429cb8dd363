/*
 * An actor built from one database notification, which may start the scheduled-task sender for a
 * host. For the task_result_cancelled and task_result_hopeless channels, the constructor parses
 * the task id and host id from the first two message parts. On Started, a positive host id spawns
 * a MonitorSheduleTaskSender for that host; otherwise the actor stops.
 */
using Proto;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.Common;
using Google.Protobuf;
using Welletec.GARVANEX.PGSQL;

namespace Welletec.GARVANEX.MonitorService
{
    public class DBNotifyActor : IActor
    {
        /// <summary>
        /// Zero means "not parsed"; int.TryParse also writes 0 when parsing fails.
        /// </summary>
        private int hostId = 0;
        private int taskId = 0;
        private int status = 0;
        private readonly ILoggerFactory loggerFactory;
        private readonly ILogger logger;

        public DBNotifyActor(DBMessage dbMsg, ILoggerFactory _loggerFactory)
        {
            this.loggerFactory = _loggerFactory;
            this.logger = loggerFactory.CreateLogger<DBNotifyActor>();
            // Notifications on any other channel leave both ids at 0, so the actor stops as soon
            // as it starts.
            if (dbMsg.Channel == "task_result_cancelled" || dbMsg.Channel == "task_result_hopeless")
            {
                if (dbMsg.Parts.Length >= 2)
                {
                    int.TryParse(dbMsg.Parts[0], out taskId);
                    int.TryParse(dbMsg.Parts[1], out hostId);
                }
           
                // This only logs; the spawn decision in Started depends on hostId alone, so a
                // parsed host with a task id of 0 still spawns.
                if (taskId == 0 || hostId == 0)
                {
                    logger?.LogError($"DBNotifyActor: Не удалось разобрать сообщение от БД {dbMsg.Channel} {dbMsg.Payload}");
                }
            }         
        }       

        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started _:
                    if (hostId > 0)
                    {
                        // The sender is spawned from the root context, so it is a top-level actor
                        // and not a child of this one.
                        Program._clientrootcontext.Spawn(Props.FromProducer(() => { return new MonitorSheduleTaskSender(hostId, this.loggerFactory); }));
                    }
                    else
                    {
                        context.Stop(context.Self);
                    }
                    break;

                case Stopped _:
                    context.Stop(context.Self);
                    break;
            }
            return Task.CompletedTask;
        }        
    }
}
