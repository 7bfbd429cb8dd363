/*
 * Runs a TCP server that listens on all IPv4 interfaces and sends each new connection a greeting
 * built from the server name. Each client's bytes are then read on a separate task. A client's
 * first text must start with the prefix in _clientMessage, optionally followed by a name and a
 * text encoding; any other first text disconnects the client. After that, each SocketInfo decodes
 * bytes with its own Decoder and cuts the text into complete JSON objects or arrays by tracking
 * bracket depth outside string literals. Every such message is raised through OnReceiveMessage.
 * The accept task, the receive tasks and the send methods share _clients and touch it only under
 * _lock, and the send methods take a snapshot under the lock and send outside it.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Extensions.Logging;

//Сервер для передачи сообщений по сокету.

namespace Welletec.GARVANEX.Common.Communications;

public class SocketServer
{
    private readonly List<SocketInfo> _clients = new();

    private byte[] _serverMessage;
    /// <summary>
    /// Incremented with Interlocked, so every accepted client gets a distinct ID, starting from 1.
    /// </summary>
    private int _lastId;
    private int _port;
    private readonly object _lock = new();
    private IPEndPoint _endpoint;
    private ILogger? _logger;
    private Socket? _server;
    /// <summary>
    /// Set in Start before the accept loop runs. Stop clears it, and the accept and receive loops
    /// check it on every pass.
    /// </summary>
    private bool _isWork;

    /// <summary>
    /// These are plain delegate fields, not events, so outside code can assign or invoke them
    /// directly. Handlers receive ClientInfo, ReceiveMessageInfo or ErrorInfoArgs as the EventArgs
    /// argument and must cast to read them.
    /// </summary>
    public EventHandler OnClientConnect;
    public EventHandler OnClientDisconnect;
    public EventHandler OnReceiveMessage;
    public EventHandler OnError;

    public bool IsStarted => _isWork;
    public int BufferSize => _bufferSize;
    private string _clientMessage = "WelletecSocketClient_";
    /// <summary>
    /// Sets the socket send and receive buffer sizes and the size of the array used for each read.
    /// </summary>
    private int _bufferSize = 2048;
    private string _serverName = string.Empty;


    public SocketServer(int port, string name, ILogger? logger = null)
    {
        _logger = logger;
        _port = port;
        _endpoint = new IPEndPoint(IPAddress.Any, port);
        _serverName = name;
        // The greeting is ASCII-encoded, so characters outside ASCII in the server name are sent
        // as '?'.
        _serverMessage = Encoding.ASCII.GetBytes("WelletecSocketServer_" + _serverName);

        _logger?.LogInfo($"{_serverName} -> Инициирован SocketServer. {_endpoint.ToString()}; Размер буффера {_bufferSize} байт");
    }

    /// <summary>
    /// Запуск приема входящих подключений на указанном в конструторе порту
    /// </summary>
    public void Start()
    {
        _logger?.LogInfo(_serverName + " -> Запуск SocketServer. " + _endpoint.ToString());

        // NoDelay turns off Nagle buffering, so short messages are sent immediately rather than
        // being held back to be combined.
        _server = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
        {
            Ttl = 255,
            NoDelay = true,
            ReceiveBufferSize = _bufferSize,
            SendBufferSize = _bufferSize
        };
        _server.Bind(_endpoint);
        // The backlog lets at most 3 connections wait for AcceptAsync at once; the operating
        // system may refuse further attempts until one is accepted.
        _server.Listen(3);

        _isWork = true;
        // The accept loop is not awaited. Start returns once the socket is bound and listening,
        // and a bind failure throws from Start itself.
        Task.Run(async () =>
        {
            await AcceptLoopAsync();
        });

        _logger?.LogInfo($"{_serverName} -> SocketServer запущен. прослушивается порт: {_port}");
    }

    /// <summary>
    /// Остановка сервера
    /// </summary>
    public void Stop()
    {
        _logger?.LogInfo($"{_serverName} -> Остановка SocketServer. Будут отключены {_clients.Count} клиентов");

        lock (_lock)
        {
            // _isWork is cleared under the same lock that guards the list, so the accept loop
            // cannot add a client after the list has been emptied here.
            _isWork = false;

            foreach(var client in _clients)
            {
                _logger?.LogInfo($"{_serverName} -> \tОтключаем клиента: {client.Socket.RemoteEndPoint}");
                client.Socket.Close();
                client.Socket.Dispose();
            }
            _clients.Clear();
        }
        // Closing the listener ends the pending AcceptAsync with an exception; AcceptLoopAsync
        // then sees _isWork is false and exits.
        _server.Close();
        _server.Dispose();

        _logger?.LogInfo(_serverName + " -> SocketServer остановлен");
    }

    /// <summary>
    /// Отправка сообщения всем подключенным клиентам
    /// </summary>
    /// <param name="message"></param>
    public void SendMessageAll(string message)
    {
        _logger?.LogDebug($"{_serverName} -> Отправка {_clients.Count} клиентам сообщения: \n{message}\n");

        //Надо скопировать список чтоб во время отправки можно было добавить клиентов в _clients без блокировки
        List<SocketInfo> clients = new List<SocketInfo>();
        lock (_lock)
        {
            // The copy is taken under the lock, and sending happens outside it, so a slow or
            // blocked socket never holds _lock.
            clients = new List<SocketInfo>(_clients);
        }
        foreach (var client in clients)
        {
            try
            {
                // Each client gets the text in the encoding it chose in its greeting. No delimiter
                // or length is added, so the receiver must split messages itself, and a failed
                // send is only logged.
                var bts = client.Encoding.GetBytes(message);
                client.Socket.Send(bts);
            }
            catch (Exception ex)
            {
                _logger?.LogInfo($"{_serverName} -> Не удалось отправить сообщение клиенту {client.ClientName}: {ex.Message}");
            }
        }
        clients.Clear();
    }

    /// <summary>
    /// Отправка сообения клиенту по имени
    /// </summary>
    /// <param name="name"></param>
    /// <param name="message"></param>
    public void SendClietnByName(string name, string message)
    {
        _logger?.LogDebug($"{_serverName} -> Отправка сообщения клиенту {name}: {message}");

        List<SocketInfo>? clients = null;
        name = name.ToUpper();
        lock (_lock)
        {
            // The match ignores case because both sides are upper-cased, and every client with
            // that name receives the message. Unlike SendMessageAll, a send failure here throws to
            // the caller and skips any remaining matches.
            clients = _clients.Where(c => c.ClientName.ToUpper() == name).ToList();
        }
        if (clients == null)
            return;

        foreach (var client in clients)
        {
            var bts = client.Encoding.GetBytes(message);
            client.Socket.Send(bts);
        }
    }

    /// <summary>
    /// Отправка сообщения в сокет
    /// </summary>
    /// <param name="client"></param>
    /// <param name="message"></param>
    public void SendMessage(Socket client, string message)
    {
        _logger?.LogDebug($"{_serverName} -> Отправка клиентy {client.RemoteEndPoint} сообщения: \n{message}\n");

        SocketInfo? clientInfo = null;
        lock (_lock)
        {
            // The lookup is by socket reference; a socket that is not in the list falls back to
            // ASCII encoding.
            clientInfo = _clients.Where(c => c.Socket == client).FirstOrDefault();
        }

        byte[] buf = new byte[0];

        if (clientInfo != null)
            buf = clientInfo.Encoding.GetBytes(message);
        else
            buf = Encoding.ASCII.GetBytes(message);

        // Send errors are not caught here and reach the caller.
        client.Send(buf);
    }


    /// <summary>
    /// Цикл подключения клиентов
    /// </summary>
    /// <returns></returns>
    async Task AcceptLoopAsync()
    {
        _logger?.LogInfo($"{_serverName} -> Запуск прослушивания порта {_port} для приема входящих подключений ...");

        while (_isWork)
        {
            Socket? client = null;
            try
            {
                client = await _server.AcceptAsync();
            }
            catch(SocketException sex)
            {               
                // ErrorCode 10004 is reported as the end of listening, and any other code as an
                // unexpected error. In every failure case client stays null, and _isWork alone
                // decides whether the loop tries again.
                if(sex.ErrorCode == 10004)
                {
                    OnError?.Invoke(this, new ErrorInfoArgs() { 
                        Message = $"Остановка прослушивания порта.",
                        exception = sex
                    });
                    _logger?.LogInfo(_serverName + " -> Остановка прослушивания порта: \n" + sex.Message + "\n");
                }
                else
                {
                    OnError?.Invoke(this, new ErrorInfoArgs()
                    {
                        Message = $"Ошибка SocketException #{sex.ErrorCode}.",
                        exception = sex
                    });
                    _logger?.LogInfo($"{_serverName} -> Непредвиденная ошибка: \n{sex}\n");
                }
            }
            catch (Exception ex)
            {
                OnError?.Invoke(this, new ErrorInfoArgs() {
                    Message = "Ошибка при попытке принять входящее соединение.",
                    exception = ex
                });
                _logger?.LogInfo(_serverName + " -> Не удалось принять входящее подключение: " + ex.Message);
            }

            if (!_isWork) break;

            if (client != null)
            {
                _logger?.LogInfo($"{_serverName} -> >> Подключен клиент {client.RemoteEndPoint}");

                // The ID is taken outside the lock; Interlocked keeps it unique anyway.
                int id = Interlocked.Increment(ref _lastId);
                lock (_lock)
                {
                    // The client is added before its receive task starts because
                    // ReceiveMessageAsync finds it by ID. Until the greeting arrives, its name is
                    // empty and its encoding is ASCII, and SendMessageAll already includes it.
                    _clients.Add(new SocketInfo(_logger)
                    {
                        Socket = client,
                        ID = id,
                        InputMessageCount = 0
                    });
                }
                // Runs per client without being awaited. The server greeting is sent first, and if
                // it fails the client is removed and no reading starts.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        client.Send(_serverMessage);
                    }
                    catch (Exception ex)
                    {
                        _logger?.LogInfo($"{_serverName} -> Не удалось отправить приветствие клиенту: {ex.Message}");
                        ClientDisconnect(client);
                        return;
                    }
                    await ReceiveMessageAsync(client, id);
                });
            }
        }
        _logger?.LogInfo($"{_serverName} -> Остановка прослушивания порта {_port} для приема входящих подключений ...");
    }

    /// <summary>
    /// Цикл приема сообщений от клиента
    /// </summary>
    /// <param name="client"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    async Task ReceiveMessageAsync(Socket client, int id)
    {
        _logger?.LogInfo($"{_serverName} -> Запуск прослушивания сообщений от клиента '{client.RemoteEndPoint}' ");
        // The address is captured before the loop so that log and error text still has it after
        // the socket has been closed.
        string addr = GetClientAdrr(client);

        SocketInfo? clientInfo;
        lock (_lock)
        {
            // The lookup yields null if Stop or ClientDisconnect removed the entry first; the
            // first read then disconnects the client.
            clientInfo = _clients.Where(c => c.ID == id).FirstOrDefault();
        }

        while (_isWork)
        {
            // A fresh array is used for each read, and only the first rbyte bytes are decoded.
            var responseBytes = new byte[_bufferSize];
            int rbyte = 0;
            // A thrown receive error leaves rbyte at 0, so a failed read and a graceful close both
            // end in ClientDisconnect below.
            try
            {
                //Проверка на отключение клиента, если там 0 байт то клиент незаметно отключился.
                rbyte = await client.ReceiveAsync(responseBytes);
            }
            catch (Exception ex)
            {
                OnError?.Invoke(this, new ErrorInfoArgs() { 
                    Message = $"Ошибка при приеме сообщения от клиента: " + addr,
                    exception = ex
                });
                _logger?.LogInfo($"{_serverName} -> Ошибка при приеме сообщения от клиента {addr}: \n{ex}\n");
            }

            if(rbyte == 0)
            {
                ClientDisconnect(client);
                break;
            }

            if (clientInfo == null)
            {
                ClientDisconnect(client);
                break;
            }
            // The returned text is not used here. What matters is that complete messages are
            // queued inside clientInfo.
            clientInfo.DecodeBytes(responseBytes, rbyte);

            bool bErr = false;
            // All queued messages are drained. While InputMessageCount is 0, the first one is the
            // greeting.
            while (clientInfo.HasMessage)
            {
                //Вытаскивание сообщения из буфера
                string reqStr = clientInfo.GetMessage();

                if (!CheckTrueConnectedMessage(reqStr, clientInfo))
                {
                    bErr = true;
                    break;
                }
                else
                {
                    // The greeting itself is never passed to OnReceiveMessage; only messages after
                    // it are.
                    if (clientInfo.InputMessageCount > 0)
                    {
                        _logger?.LogDebug($"{_serverName} -> Receive message " + reqStr);
                        OnReceiveMessage?.Invoke(this, new ReceiveMessageInfo()
                        {
                            Message = reqStr,
                            Sender = client
                        });
                    }

                    // The count wraps to 1 rather than 0, so a long-lived client is never treated
                    // as un-greeted again. For example, 2147483647 becomes 1.
                    clientInfo.InputMessageCount = (clientInfo.InputMessageCount == int.MaxValue ? 1 : ++clientInfo.InputMessageCount);
                }
            }
            if (bErr) break;
        }
        _logger?.LogInfo($"{_serverName} -> Остановка прослушивания сообщений от клиента '{addr}' ");
    }


    private (string, string) GetMessage(string inputString, SocketInfo client)
    {
        if (client.InputMessageCount == 0 && inputString.StartsWith('{') == false)
        {
            return (inputString, string.Empty);
        }

        int bracesCount = 0;
        for (int i = 0; i < inputString.Length; i++)
        {
            if (inputString[i] == '{' || inputString[i] == '[')
                bracesCount++;
            if (inputString[i] == '}' || inputString[i] == ']')
                bracesCount--;

            if (bracesCount == 0)
            {
                bracesCount = i + 1;
                break;
            }
        }
        return (inputString.Substring(0, bracesCount), inputString.Substring(bracesCount));
    }

    /// <summary>
    /// Only the first message is checked. It must start with _clientMessage, and splitting it on
    /// '_' gives the prefix stem, the name and an optional encoding label. For example, the prefix
    /// followed by "Cam1_utf8" yields three parts: name Cam1 and UTF-8. The prefix followed by
    /// "Cam1" keeps ASCII.
    /// </summary>
    private bool CheckTrueConnectedMessage(string outStr, SocketInfo client)
    {
        if (client.InputMessageCount > 0)
        {
            return true;
        }

        if (client.InputMessageCount == 0 && outStr.StartsWith(_clientMessage))
        {
            var strs = outStr.Split('_', StringSplitOptions.None);
            if (strs.Length > 1)
                client.ClientName = strs[1];
            if (strs.Length > 2)
            {
                // The label must be exactly "utf-8" or "utf8"; any other label, including "UTF-8",
                // selects ASCII. Setting Encoding also replaces the decoder.
                switch (strs[2])
                {
                    case "utf-8":
                        client.Encoding = Encoding.UTF8;
                        break;
                    case "utf8":
                        client.Encoding = Encoding.UTF8;
                        break;
                    default:
                        client.Encoding = Encoding.ASCII;
                        break;
                }
            }
            // More than three parts, for example a name that itself contains '_', rejects the
            // client after name and encoding have already been set.
            if(strs.Length > 3 || strs.Length == 1)
            {
                _logger?.LogWarning(_serverName + " -> Неверный формат приветсвенного сообщения.");
                ClientDisconnect(client.Socket);
                return false;
            }

            _logger?.LogInfo(_serverName + " -> Подключился клиент: " + client.ClientName);
            OnClientConnect?.Invoke(this, new ClientInfo() { Address = GetClientAdrr(client.Socket) });
        }
        else if (client.InputMessageCount == 0 && outStr.StartsWith(_clientMessage) == false)
        {
            _logger?.LogInfo(_serverName + " -> Не известный клиент.");
            ClientDisconnect(client.Socket);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Removes the client from the list, closes it and raises OnClientDisconnect. Any exception
    /// along the way, for example from a socket already disposed, is reported through OnError
    /// instead of being thrown.
    /// </summary>
    private void ClientDisconnect(Socket client)
    {
        try
        {
            _logger?.LogInfo(_serverName + " -> Клиент отключается ..");
            lock (_lock)
            {
                _clients.RemoveAll(c => c.Socket.Equals(client));
            }
            string addr = GetClientAdrr(client);
            client.Close();
            client.Dispose();

            OnClientDisconnect?.Invoke(this, new ClientInfo() { Address = addr });

            _logger?.LogInfo(_serverName + " -> Клиент отключился " + addr);
        }
        catch (Exception ex)
        {
            _logger?.LogDebug(_serverName + " -> Сокет уже закрыт");
            OnError?.Invoke(this, new ErrorInfoArgs()
            {
                Message = $"Сокет уже закрыт.",
                exception = ex
            });
        }
    }

    private string GetClientAdrr(Socket socket)
    {
        return socket.RemoteEndPoint?.ToString() ?? "Не определено";
    }


    /// <summary>
    /// Holds the state for one connection: the decoder, a character buffer that may hold partial
    /// JSON, and a queue of complete messages waiting to be read.
    /// </summary>
    private class SocketInfo
    {
        private const int MAX_GREETING_SIZE = 256;

        /// <summary>
        /// ASCII is used until the greeting selects another encoding through the Encoding setter.
        /// </summary>
        private Encoding _encoding = Encoding.ASCII;
        private List<char> _messagesBuffer = new();
        private List<string> _messages = new();
        private ILogger _logger;
        /// <summary>
        /// The same decoder is kept across reads, so a multi-byte UTF-8 character split between two
        /// reads is completed when its remaining bytes arrive.
        /// </summary>
        private Decoder? _decoder;

        public int ID;
        public Socket? Socket;
        public string ClientName = string.Empty;
        public int InputMessageCount;
        public int MessageCount => _messages.Count;
        public bool HasMessage => _messages.Count > 0;
        public Encoding Encoding
        {
            get => _encoding;
            set
            {
                _encoding = value;
                // Replacing the decoder discards any partial bytes held by the previous one.
                _decoder = _encoding.GetDecoder();
            }
        }
        public Decoder Decoder
        {
            get
            {
                if (_decoder == null)
                {
                    _decoder = _encoding.GetDecoder();
                }
                return _decoder;
            }
        }

        public SocketInfo(ILogger? logger = null)
        {
            _logger = logger;
        }

        /// <summary>
        /// Обработка принятых байт
        /// </summary>
        /// <param name="newBytes"></param>
        /// <param name="receiveByteCount"></param>
        public string DecodeBytes(byte[] newBytes, int receiveByteCount)
        {
            // Convert new bytes to chars
            char[] chars = new char[Decoder.GetCharCount(newBytes, 0, receiveByteCount, false)];

            // flush is false, so trailing bytes of an incomplete character stay in the decoder
            // rather than becoming replacement characters.
            int charCount = Decoder.GetChars(newBytes, 0, receiveByteCount, chars, 0, false);

            _messagesBuffer.AddRange(chars);

            AddMessages();

            // Returns only this read's text; the queued messages come from AddMessages.
            return new string(chars, 0, charCount);
        }

        /// <summary>
        /// Запрос сообщения из буффера
        /// </summary>
        /// <returns></returns>
        public string GetMessage()
        {
            if (_messages.Count == 0)
                return string.Empty;
            var res = _messages[0];
            _messages.RemoveAt(0);
            return res;
        }


        /// <summary>
        /// Works in two modes. Before the greeting, it queues the text in front of the first '{' or
        /// '[' as a single message and leaves the rest buffered. If the first read holds the
        /// greeting followed by {"x":1}, only the greeting is queued, and {"x":1} is cut out on the
        /// next read.
        /// </summary>
        private void AddMessages()
        {
            // Первоначальный буфер
            if (InputMessageCount == 0)
            {
                // Очистка буфера от входящих кривых символов/символ
                string msg = CleanBufferStart();

                // Первое сообщение не проверяем, так как там может быть и не JSON вовсе
                _messages.Add(msg);
                return;
            }

            // Очистка буфера от входящих кривых символом/символа
            CleanBufferStart();

            // *** СООБЩЕНИЕ ДОЛЖНО БЫТЬ ВАЛИДНЫМ JSON ***
            // Тут будем формировать из содержимого буфера сообщения если они есть
            while (_messagesBuffer.Count > 0)
            {
                // Runs before every message, so characters between messages are dropped with a
                // warning. In "}\n{", for example, the newline is removed.
                CleanBufferStart();
                // An empty result means the buffer holds only an incomplete message; the loop
                // stops, and the rest waits for more bytes.
                string msg = CreateMessage();

                if(string.IsNullOrEmpty(msg))
                    break;

                _messages.Add(msg);
            }
        }

        /// <summary>
        /// Очистка буфера от неверных ведущих сиволов ?
        /// Буфер должен начинаться с открытия фигурной или квадратной скобки
        /// </summary>
        private string CleanBufferStart()
        {
            string msg = string.Empty;
            if (_messagesBuffer.Count == 0)
                return msg;
                
            // Finds the first opening bracket; everything before it is treated as junk.
            int firstBradesIndx = -1;

            for (int i = 0; i < _messagesBuffer.Count; i++)
            {
                char c = _messagesBuffer[i];
                if ((c == '{') || (c == '['))
                {
                    firstBradesIndx = i;
                    break;
                }
            }
    
            if (firstBradesIndx == 0) // Буфер начинается как надо
                return msg;
    
            // With no opening bracket anywhere, the whole buffer is removed; before the greeting
            // it becomes the greeting text.
            if (firstBradesIndx == -1)// Вообще нет открывающих скобок!!
                firstBradesIndx = _messagesBuffer.Count;
    
    
            if (InputMessageCount > 0)
            {
                _logger?.LogWarning($"[{Socket?.RemoteEndPoint}] Удалено {firstBradesIndx} мусорных символов из начала буфера");
            }
    
            msg = new string(_messagesBuffer.ToArray(), 0, firstBradesIndx);
            _messagesBuffer.RemoveRange(0, firstBradesIndx);
    
            return msg;
         }

        /// <summary>
        /// Only brackets of the same kind as the first character are counted, and only outside
        /// string literals. For {"a":"}"}, the '}' inside quotes is skipped and depth returns to 0
        /// at the ninth character, so 9 characters are taken.
        /// </summary>
        private string CreateMessage()
        {
            if (_messagesBuffer.Count == 0)
                return string.Empty;

            char openBrad = _messagesBuffer[0];
            char closeBrad = openBrad == '{' ? '}' : ']';


            bool isInString = false;
            bool isEscapeChar = false;

            int brad = 0;

            string msg = string.Empty;

            // Вот эту бодягу мы будем проходить до того момента пока не получим конец строки
            for (int i = 0; i < _messagesBuffer.Count; i++)
            {
                char c = _messagesBuffer[i];


                // A backslash marks the next character as escaped, so an escaped quote does not
                // toggle isInString. After the escaped character the flag resets, so a doubled
                // backslash counts as one escape.
                if (isEscapeChar == false && c == '\\' )
                {
                    // Если не ESC символ, то это начало ESC последовательности, и мы ниче не делаем далее
                    isEscapeChar = true;
                    continue;
                }
                
                if(isEscapeChar == false && c == '\"')
                {
                    // Если это первая кавычка в строке, и это не ESC последовательсность, то мы в строке теперь и наоборот
                    isInString = isInString == false;
                }
                isEscapeChar = false;


                // Далее обрабатываем скобки
                if (isInString == false)
                {
                    // The first character is always the opening bracket, so depth is 1 before the
                    // first zero check and a message is at least two characters long.
                    if (c == openBrad)
                        brad++;

                    if (c == closeBrad)
                        brad--;

                    // Если сыылка нулевая значит получили все что хотели :)
                    if (brad == 0)
                    {
                        // Конец сообщения найден, переносим его в буфер сообщений
                        msg = new string(_messagesBuffer.ToArray(), 0, i+1);

                        // Удаляем из входящего буфера это сообщение
                        _messagesBuffer.RemoveRange(0, i+1);

                        brad = i; // Заполняем на всякий случай брад, вдруг какая ошибка будет...
                        break;
                    }
                }
            }

            // The result is empty when the scan reached the end of the buffer with depth still
            // above zero. The buffer is left untouched, so the next read can complete the message.
            return msg;
        }
    }
}
