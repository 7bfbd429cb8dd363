using System.IO.Pipes;

namespace Welletec.GARVANEX.Common.Communications.PipeCommunication
{
    /// <summary>
    /// Accepts one client at a time and recreates the pipe stream before each wait, so a client
    /// that disconnects never leaves the server holding a stale stream.
    /// </summary>
    public class NamedPipeServer : NamedPipeBase
    {
        /// <summary>
        /// Cast of the base-class stream; valid only because every stream assigned here comes from
        /// CreateNewPipeStream.
        /// </summary>
        private NamedPipeServerStream _streamServer => (NamedPipeServerStream)_namedPipe!;
        private CancellationTokenSource? _loopCts;
        private Task? _mainLoopTask;
        private bool _isRunning;

        /// <summary>
        /// Событие подключения клиента
        /// </summary>
        public event EventHandler? ClientConnected;
        /// <summary>
        /// Событие отключения клиента
        /// </summary>
        public event EventHandler? ClientDisconnected;
        /// <summary>
        /// Событие возникновения ошибки
        /// </summary>
        public event EventHandler<Exception>? ErrorOccurred;

        /// <summary>
        /// True from just before the stream is replaced until a client connects; it is not reset if
        /// the wait is cancelled or fails.
        /// </summary>
        public bool IsWaitingForConnection { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="pipeName">Имя именованной трубы</param>
        public NamedPipeServer(string pipeName) : base(CreateNewPipeStream(pipeName))
        { 
            // Kept so ReplacePipeStream can build a new stream with the same name on every loop
            // pass.
            _pipeName = pipeName;
        }

        /// <summary>
        /// Создает новый экземпляр NamedPipeServerStream с заданным именем трубы и параметрами конфигурации.
        /// </summary>
        /// <param name="pipeName">Имя именованной трубы, которая будет использоваться для межпроцессного взаимодействия.</param>
        /// <returns>Экземпляр NamedPipeServerStream, готовый к созданию и использованию именованной трубы.</returns>
        private static NamedPipeServerStream CreateNewPipeStream(string pipeName)
        {
            // maxNumberOfServerInstances = 1, so a second server with the same name cannot open it
            // while this one holds the stream; Asynchronous is needed for the cancellable
            // WaitForConnectionAsync.
            return new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        }

        /// <summary>
        /// Освобождает и пересоздает поток именованной трубы, обеспечивая возможность повторного открытия для клиентов.
        /// </summary>
        /// <remarks>
        /// Метод закрывает существующее подключение к именованной трубе, если таковое имеется, и создает новое
        /// с использованием предварительно заданного имени. Это позволяет освободить занятые ресурсы и обеспечить
        /// возможность повторных подключений клиентов после разрыва предыдущих соединений.
        /// </remarks>
        private void ReplacePipeStream()
        {
            // The previous stream must be disposed before the new one is created, because with one
            // instance allowed the name is still taken while the old stream is open.
            _namedPipe?.Dispose();
            _namedPipe = CreateNewPipeStream(_pipeName);
        }

        /// <summary>
        /// Запускает сервер именованных каналов, обеспечивая асинхронную обработку входящих подключений и взаимодействие с клиентами.
        /// </summary>
        /// <remarks>
        /// Метод создает внутренний токен отмены, который может быть использован для безопасного завершения работы сервера.
        /// Если сервер уже запущен, метод завершает выполнение без выполнения действий, чтобы гарантировать, что сервер не будет иметь более одного активного экземпляра одновременно.
        /// </remarks>
        public void Start()
        {
            // Repeated calls do nothing while the loop is active; the flag is cleared only when
            // MainLoopAsync exits.
            if (_isRunning)
                return;

            _isRunning = true;
            _loopCts = new CancellationTokenSource();

            // The loop runs on a pool thread, so Start returns at once and Stop can wait on
            // _mainLoopTask.
            _mainLoopTask = Task.Run(() => MainLoopAsync(_loopCts.Token));
        }

        /// <summary>
        /// Запускает основной процесс работы сервера в фоновом режиме, обеспечивая взаимодействие с клиентами.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены, который можно использовать для остановки работы сервера.</param>
        /// <returns>Задача, представляющая выполнение основного цикла работы сервера.</returns>
        public async Task StartAsync(CancellationToken cancellationToken = default)
        {
            if (_isRunning)
                return;

            _isRunning = true;
            // Linked source: cancelling either the caller's token or Stop ends the loop.
            _loopCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

            // Unlike Start, this awaits the whole loop, so the returned task completes only after
            // the server stops; _mainLoopTask is not set on this path.
            await MainLoopAsync(_loopCts.Token);
        }

        /// <summary>
        /// Запускает непрерывный цикл обработки подключений и взаимодействия с клиентами через именованный канал.
        /// </summary>
        /// <param name="cancellationToken">
        /// Токен отмены, используемый для контроля завершения цикла обработки клиентов и корректного закрытия ресурсов.
        /// </param>
        private async Task MainLoopAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    IsWaitingForConnection = true;

                    // A fresh stream on every pass, including the first, whose stream from the
                    // constructor is disposed here without being used.
                    ReplacePipeStream();

                    await _streamServer.WaitForConnectionAsync(cancellationToken);
                    IsWaitingForConnection = false;

                    ClientConnected?.Invoke(this, EventArgs.Empty);

                    // Returns when the client disconnects or the token is cancelled; only then is
                    // ClientDisconnected raised.
                    await StartReceivingLoopAsync(cancellationToken);

                    ClientDisconnected?.Invoke(this, EventArgs.Empty);
                }
                catch (OperationCanceledException)
                {
                    // Cancellation ends the loop without raising ErrorOccurred.
                    break;
                }
                catch (Exception ex)
                {
                    ErrorOccurred?.Invoke(this, ex);

                    if (!cancellationToken.IsCancellationRequested)
                    {
                        // One-second pause so a repeating failure does not spin the loop; if
                        // cancelled during the delay, the loop ends normally.
                        try
                        {
                            await Task.Delay(1000, cancellationToken);
                        }
                        catch (OperationCanceledException)
                        {
                            break;
                        }
                    }
                }
            }
            // Reached only through a normal loop exit, so a later Start can run a new loop.
            _isRunning = false;
        }

        /// <summary>
        /// Прекращает работу сервера, сигнализируя об отмене текущих операций и ожидая завершения основного процесса.
        /// </summary>
        /// <remarks>
        /// Метод выполняет корректное завершение работы сервера, инициируя отмену выполнения всех дочерних задач, запущенных в его рамках.
        /// Завершение основного процесса работы сервера ожидается не более пяти секунд.
        /// </remarks>
        public void Stop()
        {
            if (!_isRunning)
                return;

            _loopCts?.Cancel();
            // Waits at most five seconds; if the loop has not finished, Stop returns anyway and
            // the source is disposed while the loop may still be running.
            _mainLoopTask?.Wait(TimeSpan.FromSeconds(5));

            _loopCts?.Dispose();
        }

        /// <summary>
        /// Останавливает работу сервера, отправляет сигнал об отмене, ожидает завершения основного цикла и освобождает ресурсы.
        /// </summary>
        /// <returns>Задача, представляющая выполнение метода с возможностью завершения.</returns>
        public async Task StopAsync()
        {
            if (!_isRunning)
                return;

            _loopCts?.Cancel();

            if (_mainLoopTask != null)
            {
                // WaitAsync throws TimeoutException after five seconds instead of returning, so
                // the dispose below is skipped in that case.
                await _mainLoopTask.WaitAsync(TimeSpan.FromSeconds(5));
            }

            _loopCts?.Dispose();
        }

        /// <summary>
        /// Проверяет состояние канала именованной трубы.
        /// </summary>
        /// <returns>true, если канал исправен и подключение установлено; иначе - false.</returns>
        private bool IsPipeHealthy()
        {
            try
            {
                // The stream may already be disposed by ReplacePipeStream on another thread, hence
                // the exception handlers below.
                return _namedPipe != null &&
                       _streamServer.IsConnected &&
                       _streamServer.CanRead;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }
    }
}
