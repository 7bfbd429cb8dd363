/*
 * Keeps one socket connection to a server and matches requests with their replies. A Connect
 * message tries the given ports in order. If none answers, a periodic timer keeps resending
 * Connect to this actor. Each SocketRequest gets an increasing id, the asking actor is stored
 * under it, and the JSON is sent. A reply with the same id is delivered to that actor as
 * SocketRespose. Entries older than 20 seconds are dropped. SocketClient events arrive on its own
 * threads. Disconnects are therefore turned into messages to this actor, and the request table is
 * shared under a lock.
 */
using Akka.Actor;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Updater._4._8.Actors.ActorMessages;
using Welletec.GARVANEX.Updater._4._8.SocketCommunication;
using Welletec.GARVANEX.Updater_4_8;
using NLog;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Updater._4._8.Actors
{
    public class SocketCommunicationClient : ReceiveActor, IWithTimers
    {
        public ITimerScheduler Timers { get; set; }
        private LogFactory _logFactory;
        private ILogger _logger;

        private SocketClient _socketClient;
        /// <summary>
        /// Maps a message id to the actor waiting for its reply. It is read and written by the
        /// actor, by the SocketClient receive callback and by timeout tasks, hence the locks.
        /// </summary>
        private Dictionary<int, IActorRef> _requests = new Dictionary<int, IActorRef>();
        private List<int> _ports;
        private string _host;
        private string _socketName;
        private string _targetServerName;
        private int _lastMessID;
        /// <summary>
        /// Connect is only acted on while the status is Disconnected. The status is Connecting only
        /// while Connect() runs inside the handler.
        /// </summary>
        private ClientStatus _clientStatus;
        private IActorRef _self;

        /// <summary>
        /// Carries the client that raised the disconnect, so that events from a client which has
        /// already been replaced can be told apart.
        /// </summary>
        private class SocketDisconnected { public SocketClient Client; }

        #region constructor

        public SocketCommunicationClient(LogFactory logFactory, string name)
        {
            _logFactory = logFactory;
            _logger = LogManager.GetCurrentClassLogger();
            _socketName = name;
            // Self is kept in a field because the SocketClient event handlers run outside the
            // actor's message processing, where Akka's Self is not available.
            _self = Self;

            Receive<Connect>(
                con =>
                {
                    if (_clientStatus == ClientStatus.Disconnected)
                    {
                        _clientStatus = ClientStatus.Connecting;
                        _ports = con.Ports;
                        _host = con.Addres;
                        _targetServerName = con.TargetServerName;
                        {
                            // Connect() blocks the actor until every port has been tried or one
                            // succeeds.
                            if (Connect() is true)
                            {
                                _clientStatus = ClientStatus.Connected;
                                // After a success the periodic "Reconnect" timer is stopped so it
                                // sends no more Connect messages.
                                Timers.Cancel("Reconnect");
                            }
                            else
                            {
                                _clientStatus = ClientStatus.Disconnected;

                                // On failure, Reconnect(900) schedules the first retry after 900
                                // seconds and repeats every 10 minutes. A timer that is already
                                // running is kept as it is.
                                _logger?.Info("Не удалось подключиться ни к одному серверу. Новая попытка будет через 15 минут.");

                                // Переподключаемся через 15 минут
                                Reconnect(900);
                            }
                        }

                    }
                }
                );


            Receive<SocketDisconnected>(sd =>
            {
                // Переводим статус в disconected
                if (sd.Client == _socketClient && _clientStatus != ClientStatus.Connecting)
                {
                    _clientStatus = ClientStatus.Disconnected;
                    _logger.Error("Соединение потеряно. Пытаемся подключиться снова.");
                    // Переподключаемся через 15 сек
                    Reconnect();
                }
            });

            Receive<GetSocketStatus>(
                con =>
                {
                    // Replies with the current status to the actor named in the message, with this
                    // actor as sender.
                    con.Sender?.Tell(new SendSocketStatus { Status = _clientStatus }, Self);

                }
                );

            Receive<SocketRequest>(req =>
            {
                // Each request takes the next id. Ids start at 0 and increase by one per request,
                // whether or not the request is sent.
                var message = new IdentityMessage(_lastMessID, req.Request);
                lock (_requests)
                    _requests.Add(_lastMessID, req.Sender);
                _lastMessID++;
                // If the status is not Connected, the request is only registered. It then expires
                // after 20 seconds without being sent.
                if (_clientStatus == ClientStatus.Connected)
                {
                    var sendMessageJson = JsonSerializer.Serialize(message, CommonSerializeOptions.Get());
                    _socketClient.SendMessage(sendMessageJson);
                }
                // Запускаем задачу сброса связи по истечении 20 сек             
                Task.Run(() =>
                {
                    // The wait runs on a pool thread, so the actor keeps processing. If a reply
                    // arrives first, the entry is already gone and nothing happens.
                    Task.Delay(20000).Wait();
                    lock (_requests)
                    if (_requests.ContainsKey(message.Id))
                    {
                        _requests.Remove(message.Id);
                    }
                });
            });
        }

        #endregion

        #region Override Methods

        protected override void PreStart()
        {
        }

        protected override void PostStop()
        {
            // The current client is disconnected when the actor stops, so the connection is not
            // left open.
            if (_socketClient != null)
            {
                _socketClient.Disconnect();
                _socketClient = null;
            }
        }
        #endregion

        #region Methods

        private bool Connect()
        {
            // Each port gets a new SocketClient with handlers attached before Connect so that no
            // event is missed. The first port that connects remains in _socketClient.
            foreach (var port in _ports)
            {
                _socketClient = new SocketClient(_host, port, _socketName, _targetServerName, _logger);
                _socketClient.OnError += OnError;
                _socketClient.OnConnect += OnConnect;
                _socketClient.OnDisconnect += OnDisconnect;
                _socketClient.OnReceiveMessage += OnReceiveMessage;
                _socketClient.Connect().Wait();
                if (_socketClient.IsConnected)
                    return true;

                // A failed client's handlers are removed and the client is disconnected, so only
                // the current client's events reach this actor.
                _socketClient.OnError -= OnError;
                _socketClient.OnConnect -= OnConnect;
                _socketClient.OnDisconnect -= OnDisconnect;
                _socketClient.OnReceiveMessage -= OnReceiveMessage;
                _socketClient.Disconnect();
                _socketClient = null;
            }
            return false;
        }
        #endregion

        #region SocketClient Event Handler

        private void OnError(object? sender, System.EventArgs e)
        {
        }

        private void OnReceiveMessage(object? sender, System.EventArgs e)
        {
            // The reply is parsed as an IdentityMessage whose Id links it to the stored requester.
            // Unparseable text is logged and dropped.
            if (e is ReceiveMessageInfo message && !string.IsNullOrEmpty(message.Message))
            {
                try
                {
                    var responseMessage = JsonSerializer.Deserialize<IdentityMessage>(message.Message, CommonSerializeOptions.Get());
                    lock (_requests)
                    if (_requests.TryGetValue(responseMessage.Id, out var exActor))
                    {
                        exActor.Tell(new SocketRespose { Response = responseMessage.Message });
                        _requests.Remove(responseMessage.Id);
                    }
                    else
                    {
                        // No requester is left under that id, either because the 20-second timeout
                        // already removed it or because the id was never issued.
                        _logger.Warn($"Получен просроченый ответ от сервера: " + responseMessage.Message);
                    }
                }
                catch
                {
                    _logger.Error("Не удалось прочитать собщние от сервера " + _host + ": '" + message.Message + "'");
                }
            }
        }

        private void OnDisconnect(object? sender, System.EventArgs e)
        {
            // Only a message is posted here, so that status changes happen on the actor's own
            // thread.
            _self.Tell(new SocketDisconnected { Client = sender as SocketClient });
        }

        private void OnConnect(object? sender, System.EventArgs e)
        {
        }
        #endregion

        private void Reconnect(int startDelaySec = 15)
        {
            // The timer is started only if it is not already active. A pending schedule, such as
            // the 900-second one, is therefore not replaced by the 15-second default. Each tick
            // sends Connect with the last host, ports and server name.
            if (!Timers.IsTimerActive("Reconnect"))
            {
                Timers.StartPeriodicTimer("Reconnect", new Connect { Addres = _host, Ports = _ports, TargetServerName = _targetServerName },
                    initialDelay: TimeSpan.FromSeconds(startDelaySec), interval: TimeSpan.FromMinutes(10));
            }
        }
    }
}
