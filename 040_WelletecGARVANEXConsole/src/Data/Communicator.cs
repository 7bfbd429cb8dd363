/*
 * Sends console messages to the monitor's dispatcher actor, which is addressed as
 * "$1/MonitorMessageDispatherH" at Program.MonitorHost on port 7180. Most Communicator entry
 * points spawn a short-lived Proto.Actor sender under Program._console, and that sender forwards
 * its payload when it receives Started. Reload and variable requests skip the actor and go
 * straight through Program._clientrootcontext. Most senders stop right after handling their first
 * message. MonitorTaskSender stays alive until a COMMANDRESPONSE reports a terminal state, and
 * MonitorPingSender stays alive until a reply arrives. If spawning or sending throws, the empty
 * catches in Communicator absorb it, so a caller never learns that a message was not queued.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Google.Protobuf;
using Microsoft.Extensions.Logging;
using Proto;
using System;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Data
{
    public static class Communicator
    {
        /// <summary>
        /// Each call spawns a new MonitorTaskSender, so every task has its own actor to receive the
        /// COMMANDRESPONSE messages delivered to it.
        /// </summary>
        public static void SendTask(TASK t)
        {
            try
            {
                Program._console.Spawn(
                                        Props.FromProducer(() => new MonitorTaskSender(t))
                                    );
            }
            catch { }
        }

        public static void SendCommonMessage(COMMON_MESSAGE msg)
        {
            try
            {
                Program._console.Spawn(
                                       Props.FromProducer(() => new MonitorCommonMessageSender(msg))
                                   );
            }
            catch { }
        }

        public static void SendTestTask(TEST_TASK t)
        {
            try
            {
                Program._console.Spawn(
                                        Props.FromProducer(() => new MonitorTestTaskSender(t))
                                    );
            }
            catch { }
        }
        public static void SendDBParam(DB_PARAM p)
        {
            try
            {
                Program._console.Spawn(
                                       Props.FromProducer(() => new MonitorDBParamSender(p))
                                   );
            }
            catch { }
        }
        public static void SendConfig(CONFIGURE_DB_CONNECTION c)
        {
            try
            {
                Program._console.Spawn(
                                        Props.FromProducer(() => new MonitorConfigSender(c))
                                    );
            }
            catch { }
        }
        /// <summary>
        /// Sent directly through the root context with no sender actor behind it, so no actor in
        /// this file receives a reply to this message.
        /// </summary>
        public static void SendReloadRequest(Welletec.GARVANEX.Grpc.MONITOR_RELOAD mreload)
        {
            try
            {
                // This target pair (MonitorHost plus ":7180", and the
                // "$1/MonitorMessageDispatherH" id) is rebuilt in every method and actor in this
                // file, so a change of port or actor name must be made in each place.
                PID target = PID.FromAddress(Program.MonitorHost + ":7180", "$1/MonitorMessageDispatherH");
                Program._clientrootcontext.Send(target, mreload);
            }
            catch { }
        }

        public static void SendVariableRequest(Welletec.GARVANEX.Grpc.CONFIG_PARAM variable)
        {
            try
            {
                PID target = PID.FromAddress(Program.MonitorHost + ":7180", "$1/MonitorMessageDispatherH");
                Program._clientrootcontext.Send(target, variable);
            }
            catch { }
        }

        public static void SendPing(MONITOR_PING c)
        {
            try
            {
                Program._console.Spawn(
                                        Props.FromProducer(() => new MonitorPingSender(c))
                                    );
            }
            catch { }
        }
    }

    /// <summary>
    /// Holds one TASK and forwards it on Started, then stays alive to relay progress responses for
    /// that task.
    /// </summary>
    public class MonitorTaskSender : IActor
    {
        private TASK t;
        public MonitorTaskSender(TASK _t)
        {
            t = _t;
        }
        public Task ReceiveAsync(IContext context)
        {
            try
            {
                switch (context.Message)
                {
                    // Started is the first message an actor receives, so the task is sent exactly
                    // once per actor.
                    case Started _:

                        PID target = PID.FromAddress(Program.MonitorHost + ":7180", "$1/MonitorMessageDispatherH");
                        context.Send(target, t);

                        break;
                    // Each response is logged and passed to MonitorNotificator. Only Error,
                    // Success and Finish stop the actor, so intermediate states keep it listening
                    // for further responses.
                    case COMMANDRESPONSE c:
                        CommonData.ConsoleInfo($"MonitorTaskSender: Получен COMMANDRESPONSE {c}");

                        MonitorNotificator.Notify(c);


                        if (c.State == CommandState.Error ||
                            c.State == CommandState.Success ||
                            c.State == CommandState.Finish
                            ) context.Stop(context.Self);
                        break;

                    default:

                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so it does not reach a supervisor and
                // the actor keeps running.
                CommonData.ConsoleInfo("!Proto! MonitorTaskSender.ReceiveAsync.Error: " + ex.Message, LogLevel.Error);
            }
            return Task.CompletedTask;
            
        }
    }
    /// <summary>
    /// One-shot sender: it forwards a single COMMON_MESSAGE on Started and then stops itself.
    /// </summary>
    public class MonitorCommonMessageSender : IActor
    {
        private COMMON_MESSAGE msg;
        public MonitorCommonMessageSender(COMMON_MESSAGE _msg)
        {
            msg = _msg;
        }

        public Task ReceiveAsync(IContext context)
        {
            try
            {
                switch (context.Message)
                {
                    case Started _:

                        PID target = PID.FromAddress(Program.MonitorHost + ":7180", "$1/MonitorMessageDispatherH");
                        context.Send(target, msg);

                        break;
                }
            }
            catch (Exception ex)
            {
                CommonData.ConsoleInfo("!Proto! MonitorTestTaskSender.ReceiveAsync.Error: " + ex.Message, LogLevel.Error);
            }
            // This runs after every message, including Started. The Send above is already queued,
            // so stopping here does not cancel it.
            context.Stop(context.Self);
            return Task.CompletedTask;
        }
    }

    public class MonitorTestTaskSender : IActor
    {
        private TEST_TASK t;
        public MonitorTestTaskSender(TEST_TASK _t)
        {
            t = _t;
        }

        public Task ReceiveAsync(IContext context)
        {
            try
            {
                switch (context.Message)
                {
                    case Started _:

                        PID target = PID.FromAddress(Program.MonitorHost + ":7180", "$1/MonitorMessageDispatherH");
                        context.Send(target, t);

                        break;
                }
            }
            catch (Exception ex)
            {
                CommonData.ConsoleInfo("!Proto! MonitorTestTaskSender.ReceiveAsync.Error: " + ex.Message, LogLevel.Error);
            }
            context.Stop(context.Self);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// One-shot sender for a CONFIGURE_DB_CONNECTION. There is no try block, so an exception from
    /// Send goes to Proto.Actor's supervision instead of being logged here.
    /// </summary>
    public class MonitorConfigSender : IActor
    {
        private CONFIGURE_DB_CONNECTION cdc;
        public MonitorConfigSender(CONFIGURE_DB_CONNECTION _cdc)
        {
            cdc = _cdc;
        }

        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started _:

                    PID target = PID.FromAddress(Program.MonitorHost + ":7180", "$1/MonitorMessageDispatherH");
                    context.Send(target, cdc);

                    break;


            }
            context.Stop(context.Self);
            return Task.CompletedTask;
        }
    }

    public class MonitorDBParamSender : IActor
    {
        private DB_PARAM p;
        public MonitorDBParamSender(DB_PARAM _p)
        {
            p = _p;
        }

        public Task ReceiveAsync(IContext context)
        {
            try
            {
                switch (context.Message)
                {
                    case Started _:

                        PID target = PID.FromAddress(Program.MonitorHost + ":7180", "$1/MonitorMessageDispatherH");
                        context.Send(target, p);

                        // The log entry records the parameter name only after the send has been
                        // queued, not after the monitor confirms it.
                        CommonData.LogInfo("Отправлено в монитор уведомление об изменении значения параметра " + p.Param);

                        break;

                }
            }
            catch (Exception ex)
            {
                CommonData.LogError("!Proto! MonitorDBParamSender.ReceiveAsync.Error: " + ex.Message);
            }
            context.Stop(context.Self);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Uses Request instead of Send, so the monitor's reply is addressed back to this actor's PID.
    /// </summary>
    public class MonitorPingSender : IActor
    {

        private MONITOR_PING pingMsg;

        public MonitorPingSender(MONITOR_PING msg)
        {
            pingMsg = msg;
        }

        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started _:
                    PID target = PID.FromAddress(Program.MonitorHost + ":7180", "$1/MonitorMessageDispatherH");
                    context.Request(target, pingMsg);
                    break;
                // A ping or pong reply is logged to the console and forwarded to
                // MonitorNotificator.AnotherNotify along with a text description.
                case MONITOR_PING or MONITOR_PONG:
                    CommonData.ConsoleInfo($"Получено от монитора сообщение {context.GetMessageTypeName()} {context.Message}");
                    MonitorNotificator.AnotherNotify(context.Message, $"Получено от монитора сообщение {context.GetMessageTypeName()} {context.Message}");
                    break;
                default:
                    CommonData.ConsoleInfo($"Получено сообщение {context.GetMessageTypeName()} {context.Message}");
                    break;
            }
            // Reached for every message except Started, so the actor stays alive for the reply.
            if (!(context.Message is Started)) context.Stop(context.Self);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// One-shot sender for MONITOR_RELOAD built on the same pattern as the other senders: it sends
    /// on Started and stops after handling the message.
    /// </summary>
    public class MonitorReloadSender : IActor
    {
        private MONITOR_RELOAD mreload;
        public MonitorReloadSender(MONITOR_RELOAD creload)
        {
            mreload = creload;
        }

        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started _:

                    PID target = PID.FromAddress(Program.MonitorHost + ":7180", "$1/MonitorMessageDispatherH");
                    context.Send(target, mreload);

                    break;
            }
            context.Stop(context.Self);
            return Task.CompletedTask;
        }

    }
}
