using System.Runtime.CompilerServices;
using Proto;
using Proto.Remote;
using Proto.Remote.GrpcNet;
using Welletec.GARVANEX.Agent.Actors;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.Agent
{
    /// <summary>Names of the actor kinds the agent offers remotely.</summary>
    public static class Constants
    {
        public const string kindClient = "AgentClient";
        public const string kindTaskExecutor = "TaskExecutor";
        public const string kindEnvironment = "AgentEnvironment";
    }

    /// <summary>The protobuf messages the agent exchanges (garvanex.proto).</summary>
    public static class FileDescriptor
    {
        public static Google.Protobuf.Reflection.FileDescriptor Proto => GarvanexReflection.Descriptor;
    }

    /// <summary>Proto.Actor's own log written to the agent's log.</summary>
    public class ActorSystemLogger : ILoggerFactory
    {
        private readonly ILogger _logger;
        public ActorSystemLogger(ILogger logger) => _logger = logger;
        public ILogger CreateLogger(string categoryName) => _logger;
        public void AddProvider(ILoggerProvider provider) { }
        public void Dispose() { }
    }

    /// <summary>Parses "address/id" (as PID.ToString gives it) back into a PID.</summary>
    public static class PIDExtensions
    {
        public static bool TryParse(string text, out PID pid)
        {
            pid = null!;
            int slash = text?.IndexOf('/') ?? -1;
            if (slash <= 0 || slash == text!.Length - 1) return false;
            pid = PID.FromAddress(text[..slash], text[(slash + 1)..]);
            return true;
        }
    }

    /// <summary>The agent's Proto.Remote set-up: the endpoint of each actor system, bound to the configured host (127.0.0.1).</summary>
    public static class AgentProtoExtensions
    {
        private static readonly ConditionalWeakTable<ActorSystemConfig, Proto.Remote.RemoteConfig> _remote = new();

        /// <summary>Host the agent's endpoints bind to (setting Agent:Host).</summary>
        public static string BindHost { get; set; } = "127.0.0.1";

        public static ActorSystemConfig WithSupervisorStreamLogger(this ActorSystemConfig config, ActorSystemLogger logger)
        {
            Proto.Log.SetLoggerFactory(logger);
            return config.WithDeveloperSupervisionLogging(true);
        }

        /// <summary>The endpoint on port (0: any free port).</summary>
        public static ActorSystemConfig WithSockets(this ActorSystemConfig config, int port, bool advertiseHostname, bool useHttps)
        {
            _remote.AddOrUpdate(config, RemoteConfig.BindTo(BindHost, port));
            return config;
        }

        extension(ActorSystemConfig config)
        {
            public Proto.Remote.RemoteConfig RemoteConfig => _remote.TryGetValue(config, out var remote) ? remote : Proto.Remote.RemoteConfig.BindTo(BindHost, 0);
        }

        public static Proto.Remote.RemoteConfig WithProtoSurrogates(this Proto.Remote.RemoteConfig config, Google.Protobuf.Reflection.FileDescriptor descriptor) =>
            config.WithProtoMessages(descriptor);

        public static ActorSystem StartRemote(this ActorSystem system)
        {
            system.Remote().StartAsync().GetAwaiter().GetResult();
            return system;
        }

        /// <summary>Makes an actor of the kind reachable on this endpoint under the kind's name.</summary>
        public static PID RegisterKind(this IRemote remote, string kind, Props props) => remote.System.Root.SpawnNamed(props, kind);
    }

    /// <summary>Answers a client's HELLO with the agent's own.</summary>
    public class AgentClient : IActor
    {
        public Task ReceiveAsync(IContext context)
        {
            if (context.Message is HELLO hello && !hello.IsResponse)
                context.Respond(new HELLO { Sender = "agent", IsResponse = true, Address = CommonData.Hostname, Version = CommonData.AppVersion?.ToString() ?? "" });
            return Task.CompletedTask;
        }
    }

    /// <summary>Runs a TASK sent to it, as the dispatcher does.</summary>
    public class TaskExecutor : IActor
    {
        public Task ReceiveAsync(IContext context)
        {
            if (context.Message is TASK task && CommonData.ServiceProvider.GetService<IEnumerable<IHostedService>>()?.OfType<AgentWorker>().FirstOrDefault() is { } worker)
                Program._clientrootcontext.Spawn(Props.FromProducer(() => new CommandExecuterByTaskMonitor(worker, task, CommonData.LoggerFactory)));
            return Task.CompletedTask;
        }
    }

    /// <summary>Passes requests about the agent's environment (registration) to the scheduler.</summary>
    public class AgentEnvironment : IActor
    {
        private readonly PID? _scheduler;
        public AgentEnvironment(PID? scheduler) => _scheduler = scheduler;

        public Task ReceiveAsync(IContext context)
        {
            if (context.Message is RegisterSignal or SIMPLE_TASK { Type: CommandType.CmdILive })
                context.Send(_scheduler ?? Program.AgentShedulerPID!, new RegisterSignal { Senger = SenderEnum.Agent });
            return Task.CompletedTask;
        }
    }

    /// <summary>States of the agent that HostState has no name for.</summary>
    public enum HostStates
    {
        /// <summary>The agent is shutting down (HostState.Off).</summary>
        IShutdown = HostState.Off
    }
}
