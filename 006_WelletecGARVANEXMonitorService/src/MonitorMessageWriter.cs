/*
 * A short-lived actor that stores one message received from an agent and then stops itself. On
 * Started it switches on the message type. A REGISTER registers the agent, may start that host's
 * scheduled-task sender, and asks the agent at host:7181 to resend system, network, video and
 * product data, either all at once or per category by age. The settings and product messages are
 * stored, the host is revived if it is marked not live, and the console is notified. Events are
 * stored and announced. While CommonData.Banned is set, nothing is processed, but the actor still
 * stops.
 */
using System;
using Proto;
using Proto.Remote;
using Microsoft.Extensions.Configuration;
using Grpc.Net.Client;
using Google.Protobuf;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.MonitorService
{
    public class MonitorMessageWriter : IActor
    {
        /// <summary>
        /// The payload is handed over at construction and processed only once, when Started
        /// arrives.
        /// </summary>
        private object _message;
        private string _hostName;
        /// <summary>
        /// A value of 0 marks a host not yet known to the caller; REGISTER overwrites it with the
        /// database id.
        /// </summary>
        private int _hostId = 0;
        private ILogger _logger;
        private ILoggerFactory _loggerFactory;

        public MonitorMessageWriter(object message, string hostName, ILoggerFactory loggerFactory, int hostId=0)
        {
            _message = message;
            _hostName = hostName;
            _hostId = hostId;
            _loggerFactory = loggerFactory;
            _logger = loggerFactory.CreateLogger<MonitorMessageWriter>();
        }

        public Task ReceiveAsync(IContext context)
        {
            // Whatever message arrives, the actor stops itself after this block, so each instance
            // handles its payload at most once, and not at all while banned.
            if (!CommonData.Banned)
            {
                switch (context.Message)
                {
                    case Started _:
                        switch (_message)
                        {
                            case REGISTER _register:
                                // Computed before _hostId is overwritten below, so it reflects
                                // what the caller passed in.
                                bool isNewHost = _hostId == 0;
                                var hostdata = Program._dbengine.RegisterAgent(_register);
                                // A failed registration is dropped silently, with no log and no
                                // callback.
                                if (hostdata.Result)
                                {
                                    var host = Program._dbengine.GetHost(_register.AgentId);
                                    if (host.Id != 0)
                                    {
                                        // The agent's own host name from the message builds the
                                        // remote address, while the _hostName field is used only
                                        // for console callbacks.
                                        string hostName = _register.HostName;
                                        _hostId = host.Id;
                                        // The states are compared as integers, so the register
                                        // State must use the same numeric code as
                                        // CommandState.Finished.
                                        if ((int)_register.State != (int)CommandState.Finished)
                                        {
                                            // The schedule sender is spawned on every non-Finished
                                            // registration, including repeated ones from an agent
                                            // that is already running.
                                            Program._clientrootcontext.Spawn(Props.FromProducer(() => { return new MonitorSheduleTaskSender(_hostId, _loggerFactory); }));
                                        }
                                        // На запуске начинаем мониторинг, во время работы агета, обновляем
                                        if (((int)_register.State != (int)CommandState.Finished && _register.OnStarup) || isNewHost)
                                        {
                                            // All four refresh requests go out when a non-Finished
                                            // agent registers on startup, or when the host is new,
                                            // even if it reports Finished.
                                            _logger?.LogInfo("Регистрация агента " + _register.HostName + " прошла успешно (SYS, NET, VIDEO, PRODUCTS)");
                                            // Send is fire-and-forget with no sender, so the data
                                            // comes back as separate messages that are handled by
                                            // other MonitorMessageWriter instances.
                                            Program._clientrootcontext.Send(PID.FromAddress($"{hostName}:7181", "$1/AgentMessageDispather"), new SIMPLE_TASK() { Type = CommandType.Sys });
                                            Program._clientrootcontext.Send(PID.FromAddress($"{hostName}:7181", "$1/AgentMessageDispather"), new SIMPLE_TASK() { Type = CommandType.Net });
                                            Program._clientrootcontext.Send(PID.FromAddress($"{hostName}:7181", "$1/AgentMessageDispather"), new SIMPLE_TASK() { Type = CommandType.Videos });
                                            Program._clientrootcontext.Send(PID.FromAddress($"{hostName}:7181", "$1/AgentMessageDispather"), new SIMPLE_TASK() { Type = CommandType.Products });
                                        }
                                        else if ((int)_register.State != (int)CommandState.Finished && !_register.OnStarup)
                                        {
                                            // For a running agent, each category is requested only
                                            // when its stored age exceeds the threshold: 720 for
                                            // system, network and video, and 24 for installations;
                                            // a returned 721 triggers the system request, while
                                            // 720 does not.
                                            if (Program._dbengine.GetRegisterSysInfoAT(_register.AgentId) > 720)
                                            {
                                                Program._clientrootcontext.Send(PID.FromAddress($"{hostName}:7181", "$1/AgentMessageDispather"), new SIMPLE_TASK() { Type = CommandType.Sys });
                                            }
                                            if (Program._dbengine.GetRegisterNetInfoAT(_register.AgentId) > 720)
                                            {
                                                Program._clientrootcontext.Send(PID.FromAddress($"{hostName}:7181", "$1/AgentMessageDispather"), new SIMPLE_TASK() { Type = CommandType.Net });
                                            }
                                            if (Program._dbengine.GetRegisterVideoInfoAT(_register.AgentId) > 720)
                                            {
                                                Program._clientrootcontext.Send(PID.FromAddress($"{hostName}:7181", "$1/AgentMessageDispather"), new SIMPLE_TASK() { Type = CommandType.Videos });
                                            }
                                            if (Program._dbengine.GetRegisterInstallationsAT(_register.AgentId) > 24)
                                            {
                                                Program._clientrootcontext.Send(PID.FromAddress($"{hostName}:7181", "$1/AgentMessageDispather"), new SIMPLE_TASK() { Type = CommandType.Products });
                                            }
                                        }
                                        // The HostUpdated callback depends only on the update flag
                                        // from registration, independent of which refresh branch
                                        // ran.
                                        if (hostdata.update)
                                        {
                                            MonitorConsoleCallbackSender.Send(ConsoleCallbackType.HostUpdated, _register.AgentId, _hostName);
                                        }
                                    }
                                    else
                                    {
                                        _logger?.LogError($"MonitorMessageWriter: !!! не найден в базе хост {_register.HostName} AgentId {_register.AgentId}{(isNewHost? "(новый)" : "")}");
                                    }
                                }
                                break;

                            case SYS_SETTINGS _sys:
                                // The console is notified whenever storage succeeds, even if the
                                // host lookup then returns no id and revival is skipped.
                                if (Program._dbengine.RegisterSysInfo(_sys))
                                {
                                    var host = Program._dbengine.GetHost(_sys.AgentId);
                                    if (host.Id > 0)
                                    {
                                        this.VivifyHost(host.Id, host.Name, host.Live, _sys.AgentId, "SYS_SETTINGS");
                                    }
                                    MonitorConsoleCallbackSender.Send(ConsoleCallbackType.SysSettingsUpdated, _sys.AgentId, _hostName);
                                }
                                break;

                            case NETS_SETTINGS _nets:
                                if (Program._dbengine.RegisterNetInfo(_nets))
                                {
                                    var host = Program._dbengine.GetHost(_nets.AgentId);
                                    if (host.Id > 0)
                                    {
                                        this.VivifyHost(host.Id, host.Name, host.Live, _nets.AgentId, "NETS_SETTINGS");
                                    }
                                    MonitorConsoleCallbackSender.Send(ConsoleCallbackType.NetSettingsUpdated, _nets.AgentId, _hostName);
                                }
                                break;

                            case VIDEOS_SETTINGS _video:
                                if (Program._dbengine.RegisterVideoInfo(_video))
                                {
                                    var host = Program._dbengine.GetHost(_video.AgentId);
                                    if (host.Id > 0)
                                    {
                                        this.VivifyHost(host.Id, host.Name, host.Live, _video.AgentId, "VIDEOS_SETTINGS");
                                    }
                                    MonitorConsoleCallbackSender.Send(ConsoleCallbackType.VideoSettingsUpdated, _video.AgentId, _hostName);
                                }
                                break;

                            case INSTALLED_PRODUCTS _instproducts:
                                if (Program._dbengine.RegisterInstallations(_instproducts))
                                {
                                    var host = Program._dbengine.GetHost(_instproducts.AgentId);
                                    if (host.Id > 0)
                                    {
                                        this.VivifyHost(host.Id, host.Name, host.Live, _instproducts.AgentId, "INSTALLED_PRODUCTS");
                                    }
                                    MonitorConsoleCallbackSender.Send(ConsoleCallbackType.InstalledProductsUpdated, _instproducts.AgentId, _hostName);
                                }
                                break;

                            case EVENT _event:
                                // Events are stored without checking the result, and the callback
                                // is always sent.
                                Program._dbengine.RegisterEvent(_event);
                                MonitorConsoleCallbackSender.Send(ConsoleCallbackType.EventRegistered, _event.AgentId, _hostName);
                                break;
                        }
                        break;
                }
            }
            context.Stop(context.Self);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only a host marked not live is revived; the reason string names the message type that
        /// proved the agent is active, and a HostUpdated callback follows.
        /// </summary>
        private void VivifyHost(int hostId, string hostName, bool live, string agentId, string reason)
        {
            if (!live)
            {
                Program._dbengine?.VivifyHost(hostId, reason);
                MonitorConsoleCallbackSender.Send(ConsoleCallbackType.HostUpdated, agentId, hostName);
            }
        }


    }
}
