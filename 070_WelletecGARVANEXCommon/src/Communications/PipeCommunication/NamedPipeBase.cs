using System.IO.Pipes;
using System.Text;
using System.Text.Json;

namespace Welletec.GARVANEX.Common.Communications.PipeCommunication;

/// <summary>
/// Базовый класс для работы с именованными каналами. Обеспечивает общую логику отправки и получения сообщений между сервером и клиентом.
/// </summary>
public abstract class NamedPipeBase: IDisposable
{
    /// <summary>
    /// Признак освобождения ресурсов.
    /// </summary>
    protected bool _disposed;

    /// <summary>
    /// Объект именованного канала (универсальный базовый класс PipeStream).
    /// </summary>
    protected PipeStream _namedPipe;

    /// <summary>
    /// Событие получения сообщения из канала.
    /// </summary>
    public event EventHandler<object>? MessageReceived;

    /// <summary>
    /// Признак активности подключения к каналу.
    /// </summary>
    public bool IsActive => _namedPipe != null && _namedPipe.IsConnected;

    /// <summary>
    /// Имя именованного канала.
    /// </summary>
    protected string _pipeName = string.Empty;

    /// <summary>
    /// Семафор для потокобезопасной записи в один канал из разных потоков.
    /// </summary>
    private readonly SemaphoreSlim _sendLock = new(1, 1);

    /// <summary>
    /// Токен отмены текущего цикла чтения.
    /// </summary>
    private CancellationToken _receiveToken;

    /// <summary>
    /// Конструктор базового класса для работы с именованными каналами.
    /// </summary>
    /// <param name="namedPipeServer">Объект именованного канала (сервер или клиент).</param>
    protected NamedPipeBase(PipeStream namedPipeServer)
    {
        _namedPipe = namedPipeServer ?? throw new ArgumentNullException(nameof(namedPipeServer));
    }

    #region Заюрузка и получение данных

    /// <summary>
    /// Отправка строки в канал для передачи на удалённый узел.
    /// Используется для разработки и отладки, основной вариант отправки это метод SendMessageAsync then SendAsync(string message)
    /// </summary>
    /// <param name="message">Строковое сообщение для передачи.</param>
    /// <exception cref="InvalidOperationException">Сообщение не может быть отправлено, если не установлено подключение к каналу.</exception>
    protected async Task SendAsync(string message)
    {
        if (!_namedPipe.IsConnected)
            throw new InvalidOperationException("Pipe is not connected");

        var isLock = false;

        await _sendLock.WaitAsync();

        try
        {
            isLock = true;
            var messageBytes = Encoding.UTF8.GetBytes(message);
            var lengthBytes = BitConverter.GetBytes(messageBytes.Length);

            await _namedPipe.WriteAsync(lengthBytes, 0, lengthBytes.Length);
            await _namedPipe.WriteAsync(messageBytes, 0, messageBytes.Length);
            await _namedPipe.FlushAsync();
        }
        finally
        {
            if (isLock)
                _sendLock.Release();
        }
    }

    /// <summary>
    /// Отправляет сообщение через именованный канал (именованный канал работает только со строками, в таком виде мы его не можем передать)
    /// Поэтому мы получаем кастомные объекты устанавливаем из них необзодимые параметры и в конце упаковываем как строку.
    /// Так же при передачи сообщения мы начали указывать из какого класса оно пришло, чтобы при получении и отправке понимать что нам пришло, 
    /// а так же правильно его распаковать в тот класс с которым нам необходимо его распаковывать.
    /// </summary>
    /// <param name="message">Объект сообщения, который будет сериализован и отправлен.</param>
    public async Task SendMessageAsync(object message)
    {
        var t = message.GetType();
        var container = new NamedPipeMessage
        {
            Type = t.AssemblyQualifiedName ?? t.FullName ?? "",
            Message = JsonSerializer.Serialize(message),
        };
        await SendAsync(JsonSerializer.Serialize(container));
    }

    /// <summary>
    /// Чтение данных из канала и преобразование полученной двоичной информации в строку.
    /// </summary>
    /// <returns>Строка, содержащая полученное сообщение.</returns>
    protected async Task<string> ReceiveStringAsync()
    {
        // Читаем длину сообщения (4 байта)
        var lengthBytes = new byte[4];
        var bytesRead = 0;

        while (bytesRead < 4)
        {
            var count = await _namedPipe.ReadAsync(lengthBytes, bytesRead, 4 - bytesRead, _receiveToken);
            if (count == 0)
                throw new IOException("Disconnect");
            bytesRead += count;
        }

        var messageLength = BitConverter.ToInt32(lengthBytes, 0);

        if (messageLength <= 0 || messageLength > 1024 * 1024) // 1MB максимум
            throw new InvalidDataException($"Invalid message length: {messageLength}");

        // Читаем само сообщение
        var messageBytes = new byte[messageLength];
        bytesRead = 0;
        while (bytesRead < messageLength)
        {
            var a = bytesRead;
            var count = await _namedPipe.ReadAsync(messageBytes, bytesRead, messageLength - bytesRead, _receiveToken);
            if (count == 0)
                throw new IOException("Disconnect");
            bytesRead = a + count;
        }

        return Encoding.UTF8.GetString(messageBytes);
    }

    /// <summary>
    /// Получает сообщение из канала, преобразуя полученную строку во вложенные объекты.
    /// Так же при приеме сообщения узнаем из какого объекта оно было в предыдущей единице передано, и таким образом не только правильно преобразуем в нужный объект,
    /// но так же можем после приема быть готовыми к приему именно этого объекта.
    /// </summary>
    /// <returns>Десериализованный объект, полученный из канала.</returns>
    protected async Task<object?> ReceiveMessageAsync()
    {
        var jsonString = await ReceiveStringAsync();
        var container = JsonSerializer.Deserialize<NamedPipeMessage>(jsonString);

        if (container is not null && !string.IsNullOrEmpty(container.Type))
        {
            Type? messageType = null;
            messageType = Type.GetType(container.Type);
            // Only the kinds of message the pipe carries (protobuf messages and plain strings) are read.
            if (messageType != null && (messageType == typeof(string) || typeof(Google.Protobuf.IMessage).IsAssignableFrom(messageType)))
            {
                return JsonSerializer.Deserialize(container.Message, messageType);
            }
        }        
        return null;
    }

    /// <summary>
    /// Бесконечный цикл для непрерывного обмена данными через канал. Позволяет получать сообщения и реагировать на них событием.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены для останова циклического чтения.</param>
    protected async Task StartReceivingLoopAsync(CancellationToken cancellationToken = default)
    {
        _receiveToken = cancellationToken;
        while (!cancellationToken.IsCancellationRequested && _namedPipe.IsConnected)
        {
            try
            {
                var message = await ReceiveMessageAsync();
                if (message != null)
                {
                    MessageReceived?.Invoke(this, message);
                }
            }
            catch (IOException)
            {
                // Канал был закрыт
                break;
            }
            catch (OperationCanceledException)
            {
                break;
            }
        }
    }

    #endregion

    /// <summary>
    /// Освобождает ресурсы, используемые каналом.
    /// </summary>
    public virtual void Dispose()
    {
        if (_disposed) return;

        _disposed = true;
        _namedPipe?.Dispose();
    }
}
