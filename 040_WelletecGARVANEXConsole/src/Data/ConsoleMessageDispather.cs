/*
 * Receives the messages that arrive at the console's dispatcher actor and routes each one by type
 * to static notifiers. Callbacks, command responses, test responses and common messages go to
 * MonitorNotificator. Agent messages go to AgentlyNotificator only when they are not requests and
 * carry text, and any unmatched type goes to MonitorNotificator.AnotherNotify. A HELLO from the
 * monitor also passes the monitor's version to CommonData for comparison, and if that HELLO is not
 * itself a response it is answered with the console's own HELLO. ConsoleMessageDispatherStrategy
 * logs each failure and restarts the actor.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Microsoft.Extensions.Logging;
using Proto;
using System;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Data
{
    public class ConsoleMessageDispather : IActor
    {

        private readonly ILogger _logger;

        public ConsoleMessageDispather(ILoggerFactory loggerFactory)
        {
            _logger = loggerFactory.CreateLogger<ConsoleMessageDispather>();
        }

        public Task ReceiveAsync(IContext context)
        {

            switch (context.Message)
            {

                case Started _:
                    break;

                case CONSOLECALLBACK cb:
                    MonitorNotificator.Notify(cb);
                    break;
                //MonitorCheck
                case MONITORCHECK check:
                    // MONITORCHECK is accepted here and ignored, so it does not fall through to
                    // the default notification.
                    break;
                case COMMANDRESPONSE c:
                    MonitorNotificator.Notify(c);
                    break;
                case TEST_RESPONSE res:
                    MonitorNotificator.Notify(res);
                    break;
                case AGENT_MESSAGE agentmsg:
                    // Requests and messages with empty text are dropped; only the remaining agent
                    // messages reach AgentlyNotificator.
                    if (!agentmsg.IsRequest)
                    {
                        if (!agentmsg.Message.Empty())
                            AgentlyNotificator.Notify(agentmsg);
                    }
                    break;
                case HELLO hello:
                    // Sender is lowercased before matching, so "Monitor" and "MONITOR" both match.
                    // HELLOs from any other sender are accepted and produce no action.
                    switch (hello.Sender.ToLower())
                    {
                        case "monitor":
                            if (!hello.Version.Empty())
                            {
                                // If the version string cannot be parsed, the Version constructor
                                // throws. The empty catch then skips the comparison and the HELLO
                                // is still answered.
                                try
                                {
                                    Version MonitorVersion = new Version(hello.Version);
                                    CommonData.CompareMonitorConsoleVersion(MonitorVersion);
                                }
                                catch { }
                            }

                            // Only a HELLO that is not already a response gets a reply. The reply
                            // has IsResponse = true, so the two sides do not keep answering each
                            // other.
                            if (!hello.IsResponse)
                            {
                                HELLO h = new HELLO()
                                {
                                    Sender = "console",
                                    Version = CommonData.AppVersion.ToString(),
                                    Address = CommonData.MyDNSName,
                                    Message = "Response",
                                    IsResponse = true
                                };

                                // The reply goes to the dispatcher at localhost:7180, and it is
                                // sent from the Program._console context.
                                PID target = PID.FromAddress("localhost:7180", "$1/MonitorMessageDispatherH");
                                Program._console.Send(target, h);
                            }

                            break;

                    }

                    break;
                case COMMON_MESSAGE cm:
                    MonitorNotificator.Notify(cm);
                    break;
                default:
                    MonitorNotificator.AnotherNotify(context.Message, $"Получено сообщение {context.GetMessageTypeName()} {context.Message}");
                    break;

            }
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            
        }
    }

    public static class ConsoleMessageDispatherStrategy
    {

        /// <summary>
        /// Every failure is logged by message text and answered with Restart, whatever the
        /// exception type.
        /// </summary>
        public static SupervisorDirective Decide(PID pid, Exception reason)
        {
            CommonData.LogError(reason.Message);
            return SupervisorDirective.Restart;
        }

    }

}
