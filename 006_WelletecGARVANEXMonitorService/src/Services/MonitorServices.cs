using Proto;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.MonitorService
{
    /// <summary>Stores the results of tasks that agents send back and passes them on to the console.</summary>
    public interface ITaskResultService
    {
        void AddTaskResult(TaskResult taskResult);
    }

    /// <summary>Sends a task to the hosts it names.</summary>
    public interface ITaskSendService
    {
        void SendTask(TASK task);
    }

    /// <summary>Handles the installed-products requests and lists of agents.</summary>
    public interface IRegInstallService
    {
        void AddRequest(RegInstallData request);
        void ReceiveInstallData(MessageEnvelope envelope, int hostId, string hostName, string hostAddress, INSTALLED_PRODUCTS installs, bool force);
    }

    /// <summary>Registers agents (REGISTER).</summary>
    public interface IRegisterService
    {
        void AddRegister(REGISTER register);
    }

    /// <summary>The monitor's services, each running the work in the monitor's own actors.</summary>
    public class MonitorServices : ITaskResultService, ITaskSendService, IRegInstallService, IRegisterService
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly ILogger _logger;
        private readonly TaskResultDispenser _dispenser;

        public MonitorServices(ILoggerFactory loggerFactory, TaskResultDispenser dispenser)
        {
            _loggerFactory = loggerFactory;
            _logger = loggerFactory.CreateLogger<MonitorServices>();
            _dispenser = dispenser;
        }

        public void AddTaskResult(TaskResult taskResult)
        {
            var history = _dispenser.GetHistory(taskResult);
            history.Semaphore.Wait();
            try
            {
                Program._dbengine.UpdateCommand(taskResult.Response);
                history.State = taskResult.State;
                history.ResultTime = DateTime.Now;
            }
            finally
            {
                history.Semaphore.Release();
            }
            MonitorConsoleCallbackSender.Send(taskResult.HostId, taskResult.TaskId, ConsoleCallbackType.TaskUpdated, taskResult.HostName);
            // A finished task frees the host for its next scheduled task.
            if (taskResult.HostId > 0 && taskResult.State is CommandState.Succeeded or CommandState.Faulted)
                Program._clientrootcontext.Spawn(Props.FromProducer(() => new MonitorSheduleTaskSender(taskResult.HostId, _loggerFactory)));
        }

        public void SendTask(TASK task)
        {
            foreach (int hostId in task.Hosts)
                Program._clientrootcontext.Spawn(Props.FromProducer(() => new CommandSender(task.Clone(), hostId, _loggerFactory)));
        }

        public void AddRequest(RegInstallData request)
        {
            var actor = Program._clientrootcontext.Spawn(Props.FromProducer(() => new RegInstallActor(_loggerFactory)));
            Program._clientrootcontext.Send(actor, (request.Request, request.HostId, request.Hostname));
        }

        public void ReceiveInstallData(MessageEnvelope envelope, int hostId, string hostName, string hostAddress, INSTALLED_PRODUCTS installs, bool force)
        {
            var data = new RegInstallData(hostId, hostName, new INSTALLED_PRODUCTS_REQUEST { AgentId = installs.AgentId, Hash = installs.Hash }, 0)
            {
                Products = installs,
                Version = envelope.Header.GetOrDefault("Version") ?? ""
            };
            _ = Task.Run(async () =>
            {
                if (force || await Services.CommonService.CheckHash(data, Program._dbengine, null, _logger))
                    Program._clientrootcontext.Spawn(Props.FromProducer(() => new MonitorMessageWriter(installs, hostName, _loggerFactory, hostId)));
                RegInstallActor.RequestQueue.Complete(hostId, "ReceiveInstallData");
            });
        }

        public void AddRegister(REGISTER register)
        {
            int hostId = Program._dbengine.GetHostId(register.AgentId);
            Program._clientrootcontext.Spawn(Props.FromProducer(() => new MonitorMessageWriter(register, register.HostName, _loggerFactory, hostId)));
        }
    }
}
