using NLog;
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Updater._4._8.SocketCommunication
{
  /// <summary>
  /// TCP client with a handshake. The server's first message must start with "WelletecSocketServer_"
  /// and carry the expected name; the client then answers "WelletecSocketClient_" + name. All
  /// traffic is ASCII.
  /// </summary>
  public class SocketClient
  {
    #region public     

    #region events
    /// <summary>Событие "Сокет подключен"</summary>
    public EventHandler? OnConnect;
    /// <summary>Событие "Сокет отключен"</summary>
    public EventHandler? OnDisconnect;
    /// <summary>Событие "Получение сообщения от сокета"</summary>
    public EventHandler? OnReceiveMessage;
    /// <summary>Событие "Ошибка у сокета"</summary>
    public EventHandler? OnError;
    #endregion

    #region properties
    /// <summary>Сокет имя подключенного сервера (сообщение вида: 'WelletecSocketServer_NAME')</summary>
    public string TargetServerName { get { return _targetServerName; } }
    /// <summary>Сокет подключен</summary>
    public bool IsConnected { get { return _isConnected; } }
    /// <summary>Размер буфера</summary>
    public int BufferSize
    {
      get
      {
        return _bufferSize;
      }
      set
      {
        // The old size is logged before the new one is assigned. The new size applies from the
        // next receive.
        _logger?.Info($"{_clientName} -> Изменен размер буффера: {_bufferSize} -> {value} байт.");        
        _bufferSize = value;
      }
    }
    #endregion

    #region init
    /// <summary>Socket Client constructor</summary>
    /// <param name="address">Адрес для подключения</param>
    /// <param name="port">Порт для подключения</param>
    /// <param name="name">Имя клиента, которое отправляется серверу после установки соединения</param>
    /// <param name="targetServerName">Имя соединения сервера для подключения</param>
    public SocketClient(string address, int port, string name, string targetServerName, ILogger? logger = null)
    {
      _address = address;
      _port = port;
      _logger = logger;
      _clientName = name;
      _targetServerName = targetServerName;
      // ASCII encoding turns non-ASCII characters in the name into '?'.
      _clientMessage = Encoding.ASCII.GetBytes("WelletecSocketClient_" + name);
      _logger?.Debug($"{_clientName} -> Инициирован SocketClient. IP: {_address}, Port: {_port}; Размер буффера {_bufferSize} байт");
    }
    #endregion

    #region methods

    /// <summary>Подключение к серверу</summary>
    public async Task Connect()
    {
      // The blocking connect runs on a pool thread. The task completes about 3 seconds after a
      // connect, or at once on failure, and never reports whether the handshake passed; check
      // IsConnected or OnConnect.
      await Task.Run(() =>
      {
        ConnectedProcess();
      });
    }


    /// <summary>Отключение от сервера    </summary>
    public void Disconnect()
    {
      if (_isConnected) _logger?.Info(_clientName + " -> Инициировано отключение от сервера.");
      else _logger?.Debug(_clientName + " -> Инициировано отключение от сервера.");
      SocketClose("Manual disconnect");
    }


    /// <summary>Отправляет сообщение серверу.</summary>
    /// <param name="message">Сообщение</param>
    public void SendMessage(string message)
    {
      if (_isConnected)
      {
        _logger?.Debug($"{_clientName} -> Отправка серверу {_socket.RemoteEndPoint} сообщения: \n{message}\n");
        // Raw ASCII bytes with no length prefix or delimiter, so the receiving side sees one
        // unframed byte stream.
        byte[] data = Encoding.ASCII.GetBytes(message);
        _socket.Send(data);
      }
      else _logger?.Error(_clientName + " -> Не подключено.");
    }

    private void ConnectedProcess()
    {
      _logger?.Debug($"{_clientName} -> Подключение к серверу .. IP: {_address}, Port: {_port}");
      // An existing connection is closed first, which raises OnDisconnect before the new attempt.
      if (_isConnected) SocketClose("");
      try
      {
        _logger?.Debug(_clientName + " -> Подключение .. ");
        _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        _socket.Connect(_address, _port);
        _inputMesageCount = 0;
        // This flag keeps the receive loop running until the handshake sets _isConnected.
        _isTempConnected = true;
        Task.Run(() =>
        {
          WaitMessage();
        });
        // Blocks 3 seconds so that the first packet can be checked before Connect completes.
        Task.Delay(3000).Wait();// Время чтобы подключиться и принять первый пакет
      }
      #region socket exceptions

      catch (Exception ex)
      {
        // Connection errors are not thrown to the caller; they are reported only through OnError
        // and the log.
        OnError?.Invoke(this, new ErrorInfoArgs { Message = $"{_clientName} ->Ошибка подключения к серверу: '{ex.Message}'", exception = ex });
        _logger?.Debug($"{_clientName} -> Ошибка подключения к серверу {_address}:{_port}: '{ex.Message}'");
      }
      #endregion

    }

    /// <summary>Проверка полученного сообщения от сервера</summary>
    private bool CheckFirstMessage(string outStr)
    {
      _logger?.Debug("First message: " + outStr);
      // The handshake check applies only to the first packet.
      if (outStr.StartsWith(_serverMessage) && _inputMesageCount == 0)
      {
        //Проверяем имя сервера
        var ss = outStr.Split('_');
        var serverName = outStr;
        // The name is the text between the first and second underscores:
        // "WelletecSocketServer_Main" gives "Main", and "WelletecSocketServer_A_B" gives "A". A
        // target name containing '_' therefore never matches.
        if (ss.Length > 1) serverName = ss[1];
        if (serverName != _targetServerName)
        {
          _logger?.Debug(_clientName + " -> Полученное имя сервера: '" + serverName + "' не соответствует трубуемому: '" + _targetServerName + "'");
          return false;
        }

        // The client identity is sent before the client is marked connected and OnConnect is
        // raised.
        _socket.Send(_clientMessage);
        _isConnected = true;
        _logger?.Info($"{_clientName} -> Подключение к ({_targetServerName}) {_address}:{_port} успешно!");
        OnConnect?.Invoke(this, EventArgs.Empty);
      }
      else if (!outStr.StartsWith(_serverMessage) && _inputMesageCount == 0)
      {
        return false;
      }

      return true;
    }

    /// <summary>Ожидаем сообщения от сервера</summary>
    private void WaitMessage()
    {
      // Runs on a background thread, so OnConnect, OnReceiveMessage, OnError and OnDisconnect may
      // be raised off the caller's thread.
      while (_isConnected || _isTempConnected)
      {
        // A fresh buffer is used for each receive. A message longer than the buffer arrives in
        // pieces, each raised as a separate message.
        byte[] data = new byte[_bufferSize];
        int size = 0;
        try
        {
          size = _socket.Receive(data);
        }
        #region socket exceptions
        catch (Exception exception)
        {
          OnError?.Invoke(this, new ErrorInfoArgs { Message = $"{_clientName} -> Ошибка подключения к серверу: '{exception.Message}'", exception = exception });
        }
        #endregion
        // Receive returns 0 when the peer closes. After a receive exception, size also stays 0, so
        // the socket is closed with the same reason.
        if (size == 0)
        {
          SocketClose("Server disconnect");
          break;
        }
        else
        {
          // Stops at the first zero byte. This drops the unused tail of the buffer but also cuts a
          // message that contains a zero.
          data = data.TakeWhile(x => x > 0).ToArray();
          string outStr = Encoding.ASCII.GetString(data);
          // The handshake packet is never forwarded to OnReceiveMessage.
          if (_inputMesageCount == 0 && !CheckFirstMessage(outStr))
          {
            SocketClose("Не известный сервер");
            _isTempConnected = false;
            break;
          }

          if (_inputMesageCount != 0)
          {
            _logger?.Trace(_clientName + " -> Receive message: " + outStr);
            OnReceiveMessage?.Invoke(this, new ReceiveMessageInfo { Message = outStr });
          }
          // The counter wraps to 1, not 0, so overflow never re-triggers the handshake check.
          _inputMesageCount = _inputMesageCount == int.MaxValue ? 1 : _inputMesageCount + 1;
        }
      }
    }


    /// <summary>Закрытие сокета</summary>
    private void SocketClose(string mess = "")
    {
      // Safe to call repeatedly; with no socket it only logs.
      if (_socket != null)
      {
        // Типа вывели информацию о подключении
        if (_isConnected)_logger?.Info($"{_clientName} -> Закрываем подключение к серверу .. (Причина: {mess})");
        else _logger?.Debug($"{_clientName} -> Закрываем подключение к серверу .. (Причина: {mess})");
        _isConnected = false;
        _isTempConnected = false;
        // The local endpoint is read before Close, because it cannot be read from a disposed
        // socket.
        var addr = getLocalSocketAdrr();
        _socket.Close();
        _socket.Dispose();
        _socket = null;
        // Handlers receive ClientInfo with the reason and local address, passed as EventArgs, so
        // they must cast.
        OnDisconnect?.Invoke(this, new ClientInfo { Message = mess, Address = addr });
        _logger?.Info($"{_clientName} -> Подключение к серверу закрыто.");
      }
      else _logger?.Debug("Данное соединение уже зарыто.");
    }

    private string getLocalSocketAdrr()
    {
      return _socket.LocalEndPoint?.ToString() ?? "Не определено";
    }

    #endregion

    #endregion

    #region private
    private byte[] _clientMessage;
    private int _inputMesageCount = 0;
    private string _serverMessage = "WelletecSocketServer_";
    private string _clientName = string.Empty;
    private string _address;
    /// <summary>Ожидаемое имя соединения сервера для подключения</summary>
    private string _targetServerName;
    /// <summary>Ssl.Sockets. Порт для подключения</summary>
    private int _port;
    /// <summary>Размер буфера</summary>
    private int _bufferSize = 2048;
    private object _lock = new object();

    private NLog.ILogger? _logger;
    private Socket? _socket;
    /// <summary>Сокет подключен</summary>
    private bool _isConnected = false;
    /// <summary>Сокет подключен (временно, до момента проверки имени сокета)</summary>
    private bool _isTempConnected = false;
    #endregion
  }

  #region Classes
  /// <summary>Информация о клиенте
  /// </summary>
  public class ClientInfo : EventArgs
  {
    public string Address { get; set; } = string.Empty;

    /// <summary>
    /// Сообщение
    /// </summary>
    public string Message { get; set; } = string.Empty;
  }

  /// <summary>Информация о сообщении, полученном клиентом
  /// </summary>
  public class ReceiveMessageInfo : EventArgs
  {
    public Socket Sender { get; set; }
    /// <summary>
    /// Полученное сообщение
    /// </summary>
    public string Message { get; set; } = string.Empty;
  }

  /// <summary>Информация об ошибке</summary>
  public class ErrorInfoArgs : EventArgs
  {
    public Exception exception { get; set; }
    /// <summary>Информация об ошибке</summary>
    public string Message { get; set; } = string.Empty;
  }
  #endregion
}
