/*
 * Downloads one file from an agent into a local file, one chunk at a time. On start the actor
 * sends an Rstart DOWNLOAD to the agent's AgentFileUploader at host:7181 and arms a two-minute
 * TimeoutStop. Each Rready reply with data is appended to the file and answered with Rrequest to
 * the uploader actor named in the reply's SenderId, and a new timeout is armed. An empty chunk
 * ends the transfer with LOG_DOWNLOAD_FINISH, while a reply carrying Error stops the actor with
 * LOG_DOWNLOAD_ERROR. Outcomes are reported through the AgentNotificator passed in, and the file
 * stream is released on Stopping.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Grpc;
using Google.Protobuf;
using Grpc.Net.Client;
using Microsoft.Extensions.Logging;
using Proto;
using Proto.Extensions;
using Proto.Remote.GrpcNet;
using Proto.Timers;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Data
{
    public class DownloadActor : IActor
    {
        /// <summary>
        /// Initial uploader address, used only for Rstart. Later chunk requests go to the actor
        /// named in each reply's SenderId.
        /// </summary>
        private PID _pid;
        private string _agentfilename;
        private string _hostaddress;
        private string _agentId;

        /// <summary>
        /// Owned by this actor. It is opened in the constructor and closed on finish, on error or
        /// on Stopping.
        /// </summary>
        System.IO.FileStream _fileStream;

        private AgentNotificator agentNotificator;
        private Proto.Timers.Scheduler _scheduler = null;
        /// <summary>
        /// Cancels the pending TimeoutStop. It is replaced every time a chunk is requested.
        /// </summary>
        private CancellationTokenSource _token = null;

        public DownloadActor(string HostAddress, string AgentFileName, string LocalFilePath, AgentNotificator notificator, string agentId = "")
        {


            CommonData.LogInfo("DownloadActor spawned for " + HostAddress + " file " + AgentFileName);

            _agentfilename = AgentFileName;
            _hostaddress = HostAddress;
            _agentId = agentId;
            _pid = PID.FromAddress(HostAddress + ":7181", "$1/AgentFileUploader");

            try
            {
                // FileMode.Create overwrites an existing file. If opening fails, _fileStream stays
                // null and the actor stops on start without requesting the transfer.
                _fileStream = new System.IO.FileStream(LocalFilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            }
            catch (Exception ex)
            {
                CommonData.ConsoleInfo("!Proto! DownloadActor.FileStream.Error: " + ex.Message, LogLevel.Error);
            }
            this.agentNotificator = notificator;
           
        }

        public  Task ReceiveAsync(IContext context)
        {
            try
            {


                switch (context.Message)
                {

                    case Started _: //при старте актора - подготовка к статусу

                        if (_fileStream == null)
                        {
                            // The error carries AgentId and the file name, so subscribers can
                            // match it to the download they started.
                            agentNotificator.DownloadNotify(INTERNAL_EVENT.LOG_DOWNLOAD_ERROR, new DOWNLOAD { LocalFileName = _agentfilename, AgentId = _agentId }, "Ошибка открытия файла");
                            context.Stop(context.Self);
                            break;
                        }

                        // SenderAddr and SenderId tell the agent where to send its replies.
                        context.Send(_pid, new DOWNLOAD { LocalFileName = _agentfilename, Command = DownLoadCommand.Rstart, AgentId = _agentId, SenderAddr = context.Self.Address, SenderId = context.Self.Id });

                        _scheduler = new Proto.Timers.Scheduler(context);
                        // If no reply arrives within two minutes, TimeoutStop stops the actor.
                        _token = _scheduler.SendOnce(TimeSpan.FromMinutes(2), context.Self, new TimeoutStop());
                        break;
                    case Stopping _:
                        // Disposing an already closed FileStream has no further effect, so running
                        // these calls after the finish or error paths is harmless.
                        _fileStream?.Close();
                        _fileStream?.Dispose();
                       

                        break;
                    case TimeoutStop _: //прерывание долгой передачи файла
                        context.Stop(context.Self); //установка статуса остановки и вызов метода остановки актора                
                        break;
                    case DOWNLOAD d:

                        PID target;

                        // The reply's SenderId names the uploader actor that serves this transfer
                        // on the agent, at the same host and port.
                        target = PID.FromAddress(_hostaddress + ":7181", d.SenderId);

                        
                        // The pending timeout is cancelled for every reply. A new one is armed
                        // only when another chunk is requested, so after finish or error no
                        // timeout is pending.
                        _token.Cancel();
                        _token.Dispose();

                        try
                        {
                            switch (d.Command)
                            {
                                // Only Rready replies are processed; any other command value
                                // leaves the switch with nothing done.
                                case DownLoadCommand.Rready:
                                    if (string.IsNullOrEmpty(d.Error))
                                    {
                                        CommonData.ConsoleInfo($"DownloadActor.received {d.Data.Length} bytes", LogLevel.Information);
                                        // Example: chunks of 4096, 4096 and 1000 bytes followed by
                                        // an empty one give three writes and three Rrequests, and
                                        // the fourth reply reports finish.
                                        if (d.Data.Length > 0)
                                        {

                                            // ToByteArray copies the protobuf ByteString into a
                                            // new array that FileStream.Write can take.
                                            _fileStream?.Write(d.Data.ToByteArray(), 0, d.Data.Length);

                                            context.Send(target, new DOWNLOAD { Command = DownLoadCommand.Rrequest, SenderAddr = context.Self.Address, SenderId = context.Self.Id});
                                            _token = _scheduler.SendOnce(TimeSpan.FromMinutes(2), context.Self, new TimeoutStop());
                                        }
                                        else
                                        {
                                            _fileStream?.Close();
                                            _fileStream?.Dispose();

                                            agentNotificator.DownloadNotify(INTERNAL_EVENT.LOG_DOWNLOAD_FINISH, d, "Загрузка завершена");
                                            CommonData.LogInfo("DownloadActor: Загрузка завершена");
                                        }
                                    }
                                    else
                                    {
                                        CommonData.LogError("DownloadActor receved error: " + d.Error);
                                        _fileStream?.Close();
                                        _fileStream?.Dispose();

                                        // Stop is requested before the notification. The Stopping
                                        // handler runs later and closes the stream again, which is
                                        // harmless.
                                        context.Stop(context.Self);

                                        agentNotificator.DownloadNotify(INTERNAL_EVENT.LOG_DOWNLOAD_ERROR, d, "Ошибка загрузки: " + d.Error);
                                    }
                                    break;
                            }
                        }
                        catch (System.IO.IOException ex)
                        {
                            _fileStream?.Close();
                            _fileStream?.Dispose();

                            
                            agentNotificator.DownloadNotify(INTERNAL_EVENT.LOG_DOWNLOAD_ERROR, d, "Ошибка ввода/вывода: " + ex.Message);

                            CommonData.ConsoleInfo("DownloadActor: Ошибка ввода/вывода: " + ex.Message, LogLevel.Error);


                        }
                        catch (Exception ex)
                        {
                            // Any other exception is reported to subscribers, but the stream is
                            // left open.
                            agentNotificator.DownloadNotify(INTERNAL_EVENT.LOG_DOWNLOAD_ERROR, d, "Ошибка: " + ex.Message);
                        }


                        break;
                }
            }
            catch (Exception ex)
            {
                CommonData.ConsoleInfo("!Proto! DownloadActor.ReceiveAsync.Error: " + ex.Message, LogLevel.Error);
            }

            return Task.CompletedTask;
        }


    }

    /// <summary>
    /// Self-sent marker that ends a transfer when no reply arrives in time.
    /// </summary>
    internal class TimeoutStop { }
}
