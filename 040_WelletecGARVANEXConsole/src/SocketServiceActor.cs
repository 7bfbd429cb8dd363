/*
 * Actor that, when started, opens a socket server on the first port from a fixed list that starts,
 * and answers JSON requests from its clients. Each request is an IdMessage. REPO_LIST is answered
 * with the paths of the repository folders read through the console's PGSQL engine, wrapped in an
 * IdMessage that carries the request's Id. Any message starting with "connection" is answered with
 * the connection manager's full info as raw text. The DBE is fetched from
 * CommonData.ServiceProvider on every request. On Stopped, the handlers are detached and the
 * server is stopped.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.Communications;
using Welletec.GARVANEX.Common.Metrics;
using static Welletec.GARVANEX.Common.Metrics.MonitorMetrics;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.PGSQL;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Proto;
using System.Text.Json;

namespace Welletec.GARVANEX.Console
{
    public class SocketServiceActor : IActor
    {
        private readonly ILoggerFactory loggerFactory;
        private readonly ILogger logger;
        /// <summary>
        /// Holds the server for the port that finally started, or the last one tried if none did;
        /// every reply is sent through it.
        /// </summary>
        private SocketServer SocketService;
        private ConsoleWorker _worker;
        public SocketServiceActor(ConsoleWorker worker, ILoggerFactory _loggerFactory)
        {
            _worker = worker;
            loggerFactory = _loggerFactory;
            logger = loggerFactory.CreateLogger<SocketServiceActor>();
            logger.LogInformation("Create SocketServiceActor");
            MonitorMetrics.ActorMetrics.ActorCreate(this.GetType().Name, 1);
        }

        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started:
                    // Ports are tried in this order, and the first whose server starts without
                    // throwing is kept before the loop breaks; e.g. if 6025 fails, 6026 is tried
                    // next.
                    var ports = new int[] { 6025, 6026, 6027, 6028, 6029, 6030, 6050, 6060, 6363, 7184, 7185, 7373, 58003, 59004, 60001, 61002, 63004, 64005, 65000 };

                    foreach (var port in ports)
                    {
                        try
                        {
                            // A new server is created for each attempt, so after a failure
                            // SocketService points at the failed instance.
                            SocketService = new SocketServer(port, "SocketServerConsole", logger);
                            SocketService.Start();
                            logger?.LogInfo($"Запущен SocketService, port {port}");

                            // Handlers are attached only after Start succeeds, so a failed attempt
                            // has no handlers to remove.
                            SocketService.OnClientConnect += OnClientConnect;
                            SocketService.OnClientDisconnect += OnReceiveMessage;
                            SocketService.OnReceiveMessage += OnReceiveMessage;
                            SocketService.OnError += OnError;

                        }
                        catch
                        {
                            // A server that started but then threw is stopped before the next port
                            // is tried.
                            if (SocketService != null && SocketService.IsStarted)
                                SocketService.Stop();
                            continue;
                        }
                        break;
                    }
                    // When every port fails, the error is only logged and the actor keeps running
                    // without a server.
                    if (SocketService == null || !SocketService.IsStarted)
                    {
                        logger?.LogError("Не удалось запустить SocketService");
                    }

                    MonitorMetrics.ActorMetrics.ActorCreate(this.GetType().Name, 1);
                    break;
                case Stopped:
                    // Cleanup runs only for a running server, and the handlers are removed before
                    // Stop is called.
                    if (SocketService != null && SocketService.IsStarted)
                    {
                        SocketService.OnClientConnect -= OnClientConnect;
                        SocketService.OnClientDisconnect -= OnReceiveMessage;
                        SocketService.OnReceiveMessage -= OnReceiveMessage;
                        SocketService.OnError -= OnError;
                        SocketService.Stop();
                    }
                    break;
            }

            return Task.CompletedTask;
        }

        private void OnClientConnect(object sender, EventArgs eargs)
        {
            if (eargs is ClientInfo info)
            {
            }
        }

        private void OnClientDisconnect(object sender, EventArgs eargs)
        {
            if (eargs is ClientInfo info)
            {
            }
        }

        private void OnReceiveMessage(object sender, EventArgs eargs)
        {
            // Arguments that are not ReceiveMessageInfo, and empty messages, are ignored without
            // logging.
            if (eargs is ReceiveMessageInfo info)
            {
                if (!string.IsNullOrEmpty(info.Message))
                {
                    try
                    {
                        // Invalid JSON throws and lands in the outer catch, logged as not an
                        // IdMessage; a JSON null yields null and goes to the else branch instead.
                        var receivedMessage = JsonSerializer.Deserialize<IdMessage>(info.Message, Common.CommonSerializeOptions.Get());

                        if (receivedMessage != null)
                        {
                            try
                            {
                                // REPO_LIST must match exactly, including case, unlike the
                                // case-insensitive connection prefix below.
                                if (receivedMessage.Message == "REPO_LIST")
                                {
                                    if (info.Sender != null)
                                    {
                                        // GetRequiredService throws if DBE is not registered, and
                                        // the inner catch logs it; a null provider leaves _dbe
                                        // null, so no reply is sent.
                                        DBE _dbe = CommonData.ServiceProvider?.GetRequiredService<DBE>();
                                        // A reply is sent only when the engine is a
                                        // ConsolePGSQLEngine; otherwise the request goes
                                        // unanswered.
                                        if (_dbe != null && _dbe.PgEngine is ConsolePGSQLEngine _cpgengine)
                                        {
                                            var repos = new List<string>();
                                            // Only each repo's RepoFolder.Path is kept, so two
                                            // repos yield a JSON array of two path strings.
                                            RepoGetter.GetRepos(_cpgengine, logger).ForEach(r =>
                                            {
                                                repos.Add(r.RepoFolder.Path);
                                            });
                                            var data = JsonSerializer.Serialize(repos, Welletec.GARVANEX.Common.CommonSerializeOptions.Get());

                                            // The reply reuses the request Id, so the client can
                                            // pair it with its request.
                                            var o = new IdMessage(receivedMessage.Id, data);
                                            var m = JsonSerializer.Serialize(o, Welletec.GARVANEX.Common.CommonSerializeOptions.Get());
                                            SocketService.SendMessage(info.Sender, m);
                                        }
                                    }
                                }
                                else if (receivedMessage.Message.ToLower().StartsWith("connection"))
                                {
                                    // Reached by any message that starts with connection in any
                                    // case, e.g. "Connection?"; a null Message throws at ToLower,
                                    // and the inner catch logs it.
                                    if (info.Sender != null)
                                    {
                                        DBE _dbe = CommonData.ServiceProvider?.GetRequiredService<DBE>();
                                        if (_dbe != null && _dbe.PgEngine is ConsolePGSQLEngine _cpgengine)
                                        {
                                            var cinfo = _cpgengine.ConnectionManager.FullInfo;
                                            // Unlike the REPO_LIST reply, FullInfo is sent as is,
                                            // without an IdMessage wrapper or request Id.
                                            SocketService.SendMessage(info.Sender, cinfo);
                                        }
                                    }
                                }
                                else if (info.Message.StartsWith("{"))
                                {

                                }
                            }
                            catch (Exception ex)
                            {
                                // Only the error message is logged, and the client gets no reply.
                                logger.LogError("SocketService.OnReceiveMessage error: " + ex.Message);
                            }
                        }
                        else
                        {
                            logger.LogError($"SocketService.OnReceiveMessage error: received message is NOT IdMessage");
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.LogError($"SocketService.OnReceiveMessage error: received message is NOT IdMessage: " + ex.Message);
                    }
                }
            }
        }

        private void OnError(object sender, EventArgs eargs)
        {
            if (eargs is ErrorInfoArgs errorInfo)
            {

            }
        }
    }
}
