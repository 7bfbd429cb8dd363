/*
 * An actor that delivers one task to one agent host and then tracks the agent's replies until the
 * task ends. When it starts, it refuses duplicates and decides from the start time, the host's
 * active task and the agent state whether the command is New or Wait. It writes that state to the
 * database, and only a New command is sent to the agent's remote dispatcher. COMMANDRESPONSE
 * replies are stored and passed on to the console until a terminal state arrives. A 210-second
 * receive timeout, measured against the construction time in starttask, handles agents that stay
 * silent.
 */
using System;
using Proto;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.Common;
using Google.Protobuf;

namespace Welletec.GARVANEX.MonitorService
{
    public class CommandSender : IActor
    {
        /// <summary>
        /// Holds the task being delivered; its SenderAddress and SenderId are overwritten with this
        /// actor's identity just before sending.
        /// </summary>
        private TASK t;
        private int hostid;
        private string hostName;
        /// <summary>
        /// Captured when the actor object is constructed; the timeout handler measures all elapsed
        /// time from here, not from the moment of sending.
        /// </summary>
        DateTime starttask = DateTime.Now;
        private readonly ILoggerFactory loggerFactory;
        private readonly ILogger logger;

        /// <summary>
        /// The host name is looked up once here and used for logging and console callbacks; the
        /// send path looks it up again to build the address.
        /// </summary>
        public CommandSender(TASK task, int hostid, ILoggerFactory loggerFactory)
        {
            t = task;
            this.hostid = hostid;
            hostName = Program._dbengine.GetHostNameByHostId(this.hostid);
            this.loggerFactory = loggerFactory;
            this.logger = loggerFactory.CreateLogger<CommandSender>();
        }

        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started _:
                    try
                    {
                        // If the task is already recorded as sent to this host, the actor stops at
                        // once, without setting a timeout or writing any state.
                        bool alreadySent = Program._dbengine.TaskSent(hostid, t.TaskId);
                        if (alreadySent)
                        {
                            logger?.LogWarning($"Отклонена попытка повторной отправки задания {t.TaskId} на хост {hostid} ({hostName})");
                            context.Stop(context.Self);
                        }
                        else
                        {
                            // Proto.Actor delivers ReceiveTimeout whenever 210 seconds pass with
                            // no message, so the timeout branch below can run repeatedly until the
                            // actor stops.
                            context.SetReceiveTimeout(TimeSpan.FromSeconds(210));

                            // StartAt is converted to local time so it can be compared with
                            // DateTime.Now; a start of 10:00 at 10:05 gives New, a start of 11:00
                            // gives Wait.
                            var starttime = t.StartAt.ToDateTime().ToLocalTime();
                            var cmdstate = (starttime <= DateTime.Now) ? CommandState.New : CommandState.Wait;
                            logger?.LogInformation($"CommandSender: получен запрос на отправку задания {t.TaskId} агенту {hostName}. Время старта: {starttime.ToString("yy-MM-dd HH:mm")} {((starttime <= DateTime.Now) ? "<=" : ">")} {DateTime.Now.ToString("yy-MM-dd HH:mm")} => задание {((cmdstate == CommandState.New) ? "" : "не ")}может быть отправлено немедленно");

                            // Each downgrade applies only while the state is still New, so the
                            // time check, then the busy check, then the availability check each
                            // get a chance to turn it into Wait.
                            if ((cmdstate == CommandState.New) && (Program._dbengine.GetActiveTask(hostid, t.TaskId) > 0))
                            {
                                cmdstate = CommandState.Wait;
                                logger?.LogInformation($"Агент {hostid} {hostName} занят, состояние команды: {cmdstate}");
                            }
                            // An agent state of -1 is treated as unavailable.
                            if ((cmdstate == CommandState.New) && (Program._dbengine.GetAgentState(hostid) == -1))
                            {
                                cmdstate = CommandState.Wait;
                                logger?.LogInformation($"Агент {hostid} {hostName} недоступен, состояние команды: {cmdstate}");
                            }

                            // The state is stored on both paths, so a Wait decision is recorded
                            // even though this actor then stops without sending anything.
                            Program._dbengine.UpdateCommand(t.TaskId, hostid, cmdstate, DateTime.Now);
                            if (cmdstate == CommandState.New)
                            {
                                string destAddr = Program._dbengine.GetHostNameByHostId(hostid);
                                logger?.LogInformation($"Отправка задания TaskId {t.TaskId} агенту {hostid} Address {destAddr}:7181");
                                PID pid = PID.FromAddress($"{destAddr}:7181", "$1/AgentMessageDispather");
                                // The sender address and id are stamped into the task itself so
                                // that the agent can address its reply, in addition to the sender
                                // passed to Request.
                                t.SenderAddress = context.Self.Address;
                                t.SenderId = context.Self.Id;
                                context.Request(pid, t, context.Self);
                            }
                            else
                            {
                                context.Stop(context.Self);   
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        logger.LogExceptionWithMessage(e, $"Ошибка отправки задания {t.TaskId} Агенту {hostid} {hostName}");
                    }

                    break;

                // Every reply is persisted and forwarded, including non-terminal ones; the actor
                // keeps running until one of the four terminal states below arrives.
                case COMMANDRESPONSE msg:
                    logger.LogInformation($"Получен ответ от Агента {msg.AgentId} {hostName}: State {msg.State.ToString()}. Идет запись информации в базу данных.");
                    Program._dbengine.UpdateCommand(msg);
                    MonitorConsoleCallbackSender.Send(hostid, t.TaskId, ConsoleCallbackType.TaskUpdated, hostName);
                    Program._clientconsolerootcontext.Send(PID.FromAddress("localhost:7182", "$1/ConsoleMessageDispather"), msg);
                    if (msg.State == CommandState.Succeeded || msg.State == CommandState.Faulted || msg.State == CommandState.Cancelled || msg.State == CommandState.Hopeless)
                    {
                        context.Stop(context.Self);
                    }
                    break;

                case ReceiveTimeout _:
                    // Minutes are rounded by Convert.ToInt32, which rounds halves to even: 210
                    // seconds is 3.5 minutes and reads as 4.
                    string timeoccured;
                    if ((DateTime.Now - starttask).TotalMinutes > 0)
                    {
                        timeoccured = $"{Convert.ToInt32((DateTime.Now - starttask).TotalMinutes)} минут";
                    }
                    else
                    {
                        timeoccured = $"{Convert.ToInt32((DateTime.Now - starttask).TotalSeconds)} сек.";
                    }
                    var message = $"Ответ о статусе выполнения операции {t.TaskId} не получен от {hostName} в течение {timeoccured}";
                    logger?.LogWarning(message);
                    // A task id of 0 skips every database update; the actor only stops and
                    // notifies the console.
                    if (t.TaskId != 0)
                    {
                        // Only values from 0 to 99 are read as a CommandState; if the database
                        // already holds Cancelled or Hopeless, the actor stops without writing.
                        var taskstate = Program._dbengine.GetTaskState(hostid, t.TaskId);
                        if (taskstate >= 0 && taskstate < 100)
                        {
                            CommandState cmdstate = (CommandState)Program._dbengine.GetTaskState(hostid, t.TaskId);
                            if (cmdstate == CommandState.Cancelled || cmdstate == CommandState.Hopeless)
                            {
                                context.Stop(context.Self);
                                break;
                            }
                        }
                        // With no replies, timeouts fire at 3.5, 7, … 59.5 and 63 minutes; 59.5
                        // rounds to 60, which is not greater than 60, so it still marks Failed,
                        // while 63 marks Cancelled and stops.
                        if (Convert.ToInt32((DateTime.Now - starttask).TotalMinutes) > 60)
                        {
                            Program._dbengine.UpdateCommand(t.TaskId, hostid, CommandState.Cancelled, DateTime.Now, new CommandResult(message, 1).Serialize());
                            MonitorConsoleCallbackSender.Send(hostid, t.TaskId, ConsoleCallbackType.TaskUpdated, hostName);
                            context.Stop(context.Self);
                        }
                        else
                        {
                            // Failed leaves the actor alive, so the next timeout repeats the check
                            // and may later escalate to Cancelled.
                            Program._dbengine.UpdateCommand(t.TaskId, hostid, CommandState.Failed, DateTime.Now, new CommandResult(message, 1).Serialize());
                            MonitorConsoleCallbackSender.Send(hostid, t.TaskId, ConsoleCallbackType.TaskUpdated, hostName);
                        }
                    }
                    else
                    {
                        context.Stop(context.Self);
                        MonitorConsoleCallbackSender.Send(hostid, t.TaskId, ConsoleCallbackType.TaskUpdated, hostName);
                    }
                    break;

            }
            return Task.CompletedTask;
        }
    }
}
