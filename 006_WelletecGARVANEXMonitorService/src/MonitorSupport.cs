using Proto;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.MonitorService
{
    /// <summary>States of a composite task, in the numbering of TaskRunState (composite.composite_status).</summary>
    public enum TaskCompositeState
    {
        Blank = TaskRunState.Blank,
        Running = TaskRunState.Runned,
        CompletedWithError = TaskRunState.Sheduled,
        Completed = TaskRunState.Completed,
    }

    /// <summary>The actors an AgentActor passes agent messages to.</summary>
    public class ActorsData
    {
        public ILoggerFactory LoggerFactory { get; init; } = null!;
        /// <summary>Writes REGISTER messages.</summary>
        public PID RegisterWriter { get; init; } = null!;
        /// <summary>Writes events, host settings and installed products.</summary>
        public PID AgentDataWriter { get; init; } = null!;
        /// <summary>Takes TaskResult messages.</summary>
        public PID CommandResponse { get; init; } = null!;
    }

    /// <summary>Headers an agent puts on its messages.</summary>
    public class MessageHeader
    {
        public string Hostname { get; set; } = "";
        public string Application { get; set; } = "";
        public string Instance { get; set; } = "";
        public string Address { get; set; } = "";
        public string FakeHostname { get; set; } = "";
        public Version? Version { get; set; }
        public bool AgentOldy { get; set; }
        public ulong MessageId { get; set; }
    }

    public static class MonitorHeaderExtensions
    {
        public static Proto.MessageHeader IncrementRepeatNumber(this Proto.MessageHeader headers) =>
            headers.With("RepeatNumber", (int.TryParse(headers.GetOrDefault("RepeatNumber"), out int n) ? n + 1 : 1).ToString());

        public static Proto.MessageHeader AddForce(this Proto.MessageHeader headers, bool force) => headers.With("Force", force.ToString());
    }

    /// <summary>A task result received from an agent, as it is stored and passed on.</summary>
    public class TaskResult
    {
        public int TaskId { get; set; }
        public int HostId { get; set; }
        public string HostName { get; set; } = "";
        public string HostAddress { get; set; } = "";
        public ulong MessageId { get; set; }
        public CommandState State => Response.State;
        public COMMANDRESPONSE Response { get; set; } = new();

        public static TaskResult FromCommandResponse(COMMANDRESPONSE response, int hostId, string hostName, string hostAddress, ulong messageId) =>
            new() { TaskId = response.TaskId, HostId = hostId, HostName = hostName, HostAddress = hostAddress, MessageId = messageId, Response = response };
    }

    /// <summary>A request of an agent to register its installed products, and (once they arrive) the products.</summary>
    public class RegInstallData
    {
        public RegInstallData(int hostId, string hostName, INSTALLED_PRODUCTS_REQUEST request, int messageId)
        {
            HostId = hostId;
            Hostname = hostName;
            Request = request;
            AgentId = request.AgentId;
            MessageId = messageId;
        }
        public int HostId { get; }
        public string Hostname { get; }
        public string AgentId { get; set; }
        public int MessageId { get; }
        public INSTALLED_PRODUCTS_REQUEST Request { get; }
        public INSTALLED_PRODUCTS Products { get; set; } = new();
        /// <summary>Version of the agent that sent the products.</summary>
        public string Version { get; set; } = "";
        public bool IsProducts => Products is { Items.Count: > 0 };
        public override string ToString() => $"{Hostname} (hostId {HostId} agentId {AgentId})";
    }

    /// <summary>Tells the GARVANEX console (its dispatcher on port 7182) that host or task data changed.</summary>
    public static class MonitorConsoleCallbackSender
    {
        public static string ConsoleAddress { get; set; } = "127.0.0.1:7182";

        static void Send(CONSOLECALLBACK callback, string source)
        {
            try
            {
                Program._clientconsolerootcontext?.Send(PID.FromAddress(ConsoleAddress, "$1/ConsoleMessageDispather"), callback);
                CommonData.LogInfo($"ConsoleCallback {callback.Type} host {callback.HostId} {source}");
            }
            catch (Exception ex)
            {
                CommonData.LogWarning($"ConsoleCallback {callback.Type}: {ex.Message}");
            }
        }

        public static void Send(ConsoleCallbackType type, int hostId, string agentId, string source, string hostname) =>
            Send(new CONSOLECALLBACK { Type = type, HostId = hostId }, $"{hostname} {agentId} {source}");

        public static void Send(int hostId, int taskId, ConsoleCallbackType type, string hostname) =>
            Send(new CONSOLECALLBACK { Type = type, HostId = hostId, SecondaryId = taskId }, hostname);

        public static void Send(ConsoleCallbackType type, string agentId, string hostname) =>
            Send(new CONSOLECALLBACK { Type = type, HostId = Program._dbengine?.GetHostId(agentId) ?? 0 }, $"{hostname} {agentId}");
    }

    /// <summary>
    /// Sends the next scheduled task of one host (GetSheduledCommands) with a CommandSender, or hands a later step of a
    /// composite task (its step before) to the composite ruler's HostGoNext, then stops.
    /// </summary>
    public class MonitorSheduleTaskSender : IActor
    {
        private readonly int _hostId;
        private readonly ILoggerFactory _loggerFactory;

        public MonitorSheduleTaskSender(int hostId, ILoggerFactory loggerFactory)
        {
            _hostId = hostId;
            _loggerFactory = loggerFactory;
        }

        public Task ReceiveAsync(IContext context)
        {
            if (context.Message is Started)
            {
                foreach (var row in Program._dbengine.GetSheduledCommands(_hostId))
                {
                    // A later step of a composite task goes to the host only through the composite ruler's transition rules.
                    if (row[4].DBInt() > 1)
                    {
                        int taskId = row[0].DBInt();
                        MonitorWorker.CompositeRuler?.HostGoNext(_hostId, CompositeInfo.GetCompositeTask(taskId)?.PrevStep(taskId)?.TaskId ?? taskId, "MonitorSheduleTaskSender");
                        continue;
                    }
                    var task = new TASK
                    {
                        TaskId = row[0].DBInt(),
                        Type = (CommandType)row[1].DBInt(),
                        Parameters = row[2].DBString(),
                        StartAt = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime((row[3].DBDate() ?? DateTime.Now).ToUniversalTime()),
                        Send = true
                    };
                    task.Hosts.Add(_hostId);
                    Program._clientrootcontext.Spawn(Props.FromProducer(() => new CommandSender(task, _hostId, _loggerFactory)));
                }
                context.Stop(context.Self);
            }
            return Task.CompletedTask;
        }
    }

    /// <summary>Host names a test-load agent (MULTIFAKE) stands for, by agent id.</summary>
    public static class FakeAgentService
    {
        public static readonly System.Collections.Concurrent.ConcurrentDictionary<string, (string FakeHostname, string RealHostname)> Agents = new();

        public static void Add(string agentId, string fakeHostname, string realHostname) => Agents[agentId] = (fakeHostname, realHostname);
    }
}
