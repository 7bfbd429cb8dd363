using System.Collections.Concurrent;
using Google.Protobuf.WellKnownTypes;
using Proto;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using FakeAgent.FakeData;
using FakeAgent.FAActorSystem.Commads;
using FakeAgent.Helpers;

// The agent's test-load mode (MULTIFAKE): one agent stands in for several fake agents that register with the monitor,
// send the real agent's host data under their own names and answer tasks with fake results.
namespace FakeAgent.FakeData
{
    /// <summary>Data the fake agents send and the monitor they send it to.</summary>
    public interface IFakeDataManager
    {
        PID MonitorPID { get; set; }
        PID AgentMessageDispather { get; set; }
        string HostName { get; set; }
        Version FakeVersion { get; set; }
        int MultiAgentCount { get; set; }
        ulong MessageId { get; }
        PID GetMonitorPid(string agentId);
        void SetMonitorPid(string agentId, PID pid);
        CommandResult FakeCommand(string descr = "Ненастоящий процесс установки...", bool isRandom = false);
        SYS_SETTINGS GetSysSettings(string hostname, string agentId);
        NETS_SETTINGS GetNetSettings(string hostname, string agentId);
        VIDEOS_SETTINGS GetVideoSettings(string hostname, string agentId);
        INSTALLED_PRODUCTS GetInstalledProducts(string hostname, string agentId);
    }
}

namespace FakeAgent.FAActorSystem.Commads
{
    /// <summary>Stops the fake agents.</summary>
    public class StopCommand { }
}

namespace FakeAgent.Helpers
{
    /// <summary>A log file per fake agent, so its journal can be downloaded like a real agent's.</summary>
    public class FASeparateFileLogger
    {
        private static readonly ConcurrentDictionary<string, FASeparateFileLogger> _loggers = new();
        public string FileName { get; }
        private FASeparateFileLogger(string agentId) => FileName = Path.Combine(Path.GetTempPath(), $"garvanex-fake-{agentId}.log");

        public static FASeparateFileLogger Create(string agentId) => _loggers.GetOrAdd(agentId, id => new FASeparateFileLogger(id));
        public static FASeparateFileLogger? GetFileLogger(string agentId) => _loggers.TryGetValue(agentId, out var l) ? l : null;

        public static void Clear()
        {
            foreach (var logger in _loggers.Values) File.Delete(logger.FileName);
            _loggers.Clear();
        }

        public void Log(string message)
        {
            lock (this) File.AppendAllText(FileName, $"{DateTime.Now:dd.MM.yy HH:mm:ss} {message}{Environment.NewLine}");
        }

        /// <summary>The lines written since start, in a file of their own.</summary>
        public string GetLog(DateTime start)
        {
            string result = Path.Combine(Path.GetTempPath(), $"{Path.GetFileNameWithoutExtension(FileName)}-{start:yyyyMMddHHmm}.log");
            var lines = File.Exists(FileName) ? File.ReadAllLines(FileName) : [];
            File.WriteAllLines(result, lines.Where(l => l.Length >= 17 && DateTime.TryParseExact(l[..17], "dd.MM.yy HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out var at) && at >= start));
            return result;
        }
    }
}

namespace FakeAgent.FAActorSystem.Actors
{
    /// <summary>Spawns MultiAgentCount fake agents and passes them the messages addressed to them (header Target).</summary>
    public class MultiAgentSupervisor : IActor
    {
        private readonly IFakeDataManager _data;
        private readonly string _realHostName;
        private readonly Dictionary<string, PID> _agents = new();
        public ILogger? Logger { get; set; }

        public MultiAgentSupervisor(PID? parent, IFakeDataManager data, string realHostName, bool old)
        {
            _data = data;
            _realHostName = realHostName;
        }

        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started:
                    for (int i = 1; i <= _data.MultiAgentCount; i++)
                    {
                        string name = $"{_realHostName}-fake{i}";
                        _agents[name] = context.Spawn(Props.FromProducer(() => new FakeAgentActor(_data, name, _realHostName)));
                    }
                    Logger?.LogInformation($"Созданы фейковые агенты: {_agents.Count}");
                    break;
                case StopCommand:
                    foreach (var agent in _agents.Values) context.Send(agent, new StopCommand());
                    context.Stop(context.Self);
                    break;
                default:
                    if (context.Headers.GetOrDefault("Target") is string target && _agents.TryGetValue(target, out var pid))
                        context.Forward(pid);
                    break;
            }
            return Task.CompletedTask;
        }
    }

    /// <summary>One fake agent: registers, sends its host data and answers tasks with fake results.</summary>
    public class FakeAgentActor : IActor
    {
        private readonly IFakeDataManager _data;
        private readonly string _hostName;
        private readonly string _realHostName;
        private readonly string _agentId;
        private readonly FASeparateFileLogger _log;

        public FakeAgentActor(IFakeDataManager data, string hostName, string realHostName)
        {
            _data = data;
            _hostName = hostName;
            _realHostName = realHostName;
            _agentId = new Guid(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(hostName))).ToString("D").ToUpper();
            _log = FASeparateFileLogger.Create(_agentId);
        }

        private void Send(IContext context, object message) =>
            context.Send(_data.GetMonitorPid(_agentId), new MessageEnvelope(message, null, Proto.MessageHeader.Empty
                .With("Hostname", _hostName).With("Application", "Welletec.GARVANEX.Agent").With("Address", "Agent " + _hostName)
                .With("Version", _data.FakeVersion.ToString()).With("FakeHostname", $"{_hostName}\t{_realHostName}")
                .With("MessageId", _data.MessageId.ToString())));

        private REGISTER Register(HostState state) => new()
        {
            AgentId = _agentId, HostName = _hostName, PlatformID = (int)Environment.OSVersion.Platform, State = state,
            StateChangeAt = Timestamp.FromDateTime(DateTime.UtcNow), StateChangeReason = "Fake", VersionCurrent = _data.FakeVersion.ToString(),
            OnStarup = true, Fake = true
        };

        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started:
                    _data.SetMonitorPid(_agentId, _data.MonitorPID);
                    Send(context, Register(HostState.WorkOnline));
                    _log.Log($"Фейковый агент {_hostName} ({_agentId}) зарегистрирован");
                    break;
                case SIMPLE_TASK simple:
                    object? reply = simple.Type switch
                    {
                        CommandType.CmdGetSysSettings => _data.GetSysSettings(_hostName, _agentId),
                        CommandType.CmdGetNetSettings => _data.GetNetSettings(_hostName, _agentId),
                        CommandType.CmdGetVideosSettings => _data.GetVideoSettings(_hostName, _agentId),
                        CommandType.CmdGetInstallationInfo => _data.GetInstalledProducts(_hostName, _agentId),
                        CommandType.CmdILive => Register(HostState.Ilive),
                        _ => null
                    };
                    if (reply != null) Send(context, reply);
                    break;
                case TASK task:
                    _log.Log($"Задание {task.TaskId} {task.Type}");
                    var response = new COMMANDRESPONSE { TaskId = task.TaskId, AgentId = _agentId, Hostname = _hostName, ResponseAt = Timestamp.FromDateTime(DateTime.UtcNow) };
                    try
                    {
                        response.Result = _data.FakeCommand(isRandom: true).Serialize();
                        response.State = CommandState.Succeeded;
                    }
                    catch (Exception ex)
                    {
                        response.Result = new CommandResult(ex.Message, 2).Serialize();
                        response.State = ex is Welletec.GARVANEX.DCTX.Executers.WarningException ? CommandState.Succeeded : CommandState.Failed;
                    }
                    Send(context, response);
                    break;
                case StopCommand:
                    Send(context, Register(HostState.Destroyed));
                    context.Stop(context.Self);
                    break;
            }
            return Task.CompletedTask;
        }
    }
}
