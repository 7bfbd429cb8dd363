/*
 * Keeps a client connection to a named pipe alive by reconnecting in a loop. Connect runs
 * MainLoopAsync on the thread pool and ConnectAsync runs it on the caller's await. Each pass
 * creates a fresh client stream, waits for the server and raises Connected, then runs the base
 * receive loop until the pipe closes and raises Disconnected before starting over. Any other error
 * raises ErrorOccurred and pauses one second before the next attempt, and cancelling _loopCts ends
 * the loop. _isRunning prevents a second loop from starting, and Disconnect cancels, waits up to
 * five seconds and disposes the current stream.
 */
using System.IO.Pipes;

namespace Welletec.GARVANEX.Common.Communications.PipeCommunication;

/// <summary>
/// Класс реализует клиентскую часть взаимодействия с именованным каналом. Он устанавливает соединение с сервером, отслеживает статусы подключения и передачу данных.
/// </summary>
public class NamedPipeClient: NamedPipeBase
{
    /// <summary>
    /// Клиент канала.
    /// </summary>
    private NamedPipeClientStream _streamClient => (NamedPipeClientStream)_namedPipe;

    /// <summary>
    /// Событие, срабатывающее при установлении соединения.
    /// </summary>
    public event EventHandler? Connected;

    /// <summary>
    /// Событие, срабатывающее при разрыве соединения.
    /// </summary>
    public event EventHandler? Disconnected;

    /// <summary>
    /// Событие ошибки при обработке соединения или получении сообщения.
    /// </summary>
    public event EventHandler<Exception>? ErrorOccurred;

    /// <summary>
    /// Cancel token source для чтения из pipe
    /// </summary>
    private CancellationTokenSource? _loopCts;

    /// <summary>
    /// Task основного цикла IO
    /// </summary>
    private Task? _mainLoopTask;

    /// <summary>
    /// Признак что цикл запущееен
    /// </summary>
    private bool _isRunning;

    /// <summary>
    /// Признак подключения к каналу.
    /// </summary>
    public bool IsConnecting { get; private set; }

    /// <summary>
    /// Признак того что клиент На данный момент подключен к каналу.
    /// </summary>
    public bool IsConnected => _namedPipe != null && _namedPipe.IsConnected;

    /// <summary>
    /// Имя сервера, в рамках которого устанавливается соединение.
    /// </summary>
    private readonly string _serverName;

    /// <summary>
    /// Конструктор класса NamedPipeClient.
    /// </summary>
    /// <param name="pipeName">Имя канала для подключения.</param>
    /// <param name="serverName">Имя сервера, на котором запущен сервер канала. Обычно указывается локальный компьютер (".").</param>
    public NamedPipeClient(string pipeName, string serverName = ".") : base(CreateNewPipeStream(pipeName, serverName))
    {
        // Both names are kept so that ReplacePipeStream can build an identical stream for each
        // reconnect attempt.
        _pipeName = pipeName;
        _serverName = serverName;
    }


    /// <summary>
    /// Builds a bidirectional asynchronous client stream. It is used both for the stream handed to
    /// the base constructor and for every reconnect attempt.
    /// </summary>
    private static NamedPipeClientStream CreateNewPipeStream(string pipeName, string serverName)
    {
        return new NamedPipeClientStream(
            serverName,
            pipeName,
            PipeDirection.InOut,
            PipeOptions.Asynchronous
        );
    }

    /// <summary>
    /// Заменяем pipe на новый
    /// </summary>
    private void ReplacePipeStream()
    {
        // Each connection attempt starts from a new, never-connected stream. The previous one is
        // disposed first, including the one created by the constructor, which is replaced on the
        // first pass without ever being used.
        _namedPipe?.Dispose(); // если был старый — убить

        _namedPipe = CreateNewPipeStream(_pipeName, _serverName);
    }


    #region IO

    /// <summary>
    /// Подключение к серверному каналу. Выполняет попытку установления соединения и инициирует прием входящих данных.
    /// </summary>
    public void Connect()
    {
        // Returns without effect while a loop started by Connect or ConnectAsync is still running;
        // MainLoopAsync clears the flag when it exits.
        if (_isRunning)
            return;

        _isRunning = true;

        _loopCts = new CancellationTokenSource();

        // The loop runs detached, so Connect returns before any connection exists. Callers learn
        // of success through Connected or IsConnected.
        _mainLoopTask = Task.Run(() => MainLoopAsync(_loopCts.Token));
    }

    /// <summary>
    /// Метод позволяет подключиться к каналу в обычном порядке через сигнатуру async await
    /// </summary>
    public async Task ConnectAsync(CancellationToken cancellationToken = default)
    {
        if (_isRunning)
            return;

        _isRunning = true;

        // The linked source stops the loop when either the caller's token or Disconnect cancels
        // it. The returned task completes only when the whole reconnect loop ends, not when the
        // first connection is made.
        _loopCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

        await MainLoopAsync(_loopCts.Token);
    }

    /// <summary>
    /// Метод который будет заниматься управлением именнованного канала, цикл будет выполнять с ощиданием FIFO до тех пор пока мы не отменим наш CancellationTokenSource
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    private async Task MainLoopAsync(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                IsConnecting = true;
                
                // ConnectAsync with the token waits until a server accepts or cancellation is
                // requested. IsConnecting stays true throughout that wait.
                ReplacePipeStream();
                
                // Ждём подключения к серверу 
                await _streamClient.ConnectAsync(cancellationToken);
                IsConnecting = false;

                // Событие что все прошло успешно и мы попли подключились
                Connected?.Invoke(this, EventArgs.Empty);

                // Запустить публичный цикл приёма сообщений 
                await StartReceivingLoopAsync(cancellationToken);

                // This is reached when the receive loop returns after the pipe closes or the token
                // is cancelled. A bad frame, such as an invalid length or malformed JSON, goes to
                // the general catch below instead, so Disconnected is not raised in that case.
                Disconnected?.Invoke(this, EventArgs.Empty);
            }
            catch (OperationCanceledException)
            {
                // Cancellation during ConnectAsync ends up here. Cancellation inside the receive
                // loop is absorbed by that loop, and the while condition then ends this one.
                break;
            }
            catch (Exception ex)
            {
                // The one-second delay is wrapped in Task.WhenAny, so cancelling it completes
                // without throwing, and the while condition, not this catch, ends the loop.
                ErrorOccurred?.Invoke(this, ex);

                // Пауза перед переподключением при ошибке
                if (!cancellationToken.IsCancellationRequested)
                    await Task.WhenAny(Task.Delay(1000, cancellationToken));
            }
        }
        // The flag is cleared when the loop ends so that Connect or ConnectAsync can start a new
        // one.
        _isRunning = false;
    }

    #endregion

    /// <summary>
    /// Отключение клиента от канала. Закрывает сетевое соединение и освобождает занятые ресурсы.
    /// </summary>
    public void Disconnect()
    {
        if (!_isRunning)
            return;
            
        // Cancels first so that ConnectAsync, ReadAsync or the retry delay can observe the token.
        // The wait then gives the loop up to five seconds to exit before the token source and
        // stream are disposed.
        _loopCts?.Cancel();

        _mainLoopTask?.Wait(TimeSpan.FromSeconds(5));


        _loopCts?.Dispose();
        _isRunning = false;
        _namedPipe?.Dispose();
    }

    /// <summary>
    /// Освобождает ресурсы, используемые каналом.
    /// </summary>
    public override void Dispose()
    {
        // Stops the loop before the base class marks the object disposed and disposes the stream.
        Disconnect();
        base.Dispose();
    }
}
