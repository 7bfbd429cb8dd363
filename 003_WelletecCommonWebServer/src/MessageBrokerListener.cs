/*
 * Runs as a hosted background service that stores synchronization error messages taken from a
 * dedicated broker queue. On start it asks the message broker to create that queue, then, if
 * synchronization is enabled in configuration, starts a RabbitMQ listener on it and waits until
 * the stopping token fires, after which the listener is stopped. Each delivered message is handled
 * only while ServerManager reports Idle. Its JSON body becomes an error record, the timestamp is
 * truncated to milliseconds, passwords in the embedded payload are masked, and the record is saved
 * through a repository from a fresh scope. The listener field is the one piece of shared state,
 * cleared after stopping so that a later Dispose does not touch it again.
 */
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using RabbitMQ.Client.Events;
using Welletec.Common.Web.DataModels.Synchronization;
using Welletec.Common.Web.Extensions;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Server.Extensions;
using ActionType = Welletec.Common.Web.DataModels.ActionType;


namespace Welletec.Common.Web.Server;


/// <summary>
/// Класс сервиса прослушивания очередей брокера сообщений сервера синхронизации.
/// </summary>
internal sealed class MessageBrokerListener : BackgroundService {

    #region = = = = = = = = = = Fields = = = = = = = = = =

    private readonly IConfiguration _Configuration;
    private readonly IServiceProvider _ServiceProvider;
    private readonly IMessageBroker _MessageBroker;
    private readonly ILogger<MessageBrokerListener> _Logger;
    /// <summary>
    /// Guards Dispose(bool) so that calls from Dispose, the finalizer or both do their work once.
    /// </summary>
    private bool _Disposed;
    /// <summary>
    /// Null before start, while synchronization is disabled, after a failed start and after
    /// stopping; only CreateSynchronizationErrorsListener assigns an instance.
    /// </summary>
    private RabbitMqListener? _SynchronizationErrorsListener;

    #endregion


    #region = = = = = = = = = = = = Constructor = = = = = = = = = = = =

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="serviceProvider">Контейнер внедрения зависимостей.</param>
    /// <param name="messageBroker">Брокер сообщений.</param>
    /// <param name="configuration">Конфигурация.</param>
    /// <param name="logger">Регистратор событий.</param>
    public MessageBrokerListener(IServiceProvider serviceProvider, IMessageBroker messageBroker, IConfiguration configuration, ILogger<MessageBrokerListener> logger) {
        _ServiceProvider = serviceProvider;
        _MessageBroker = messageBroker;
        _Configuration = configuration;
        _Logger = logger;
    }


    #endregion


    #region = = = = = = = = = = = = Methods = = = = = = = = = = = =

    /// <summary>
    /// Деструктор.
    /// </summary>
    ~MessageBrokerListener() {
        // The finalizer passes false, so only the flag is set and the managed listener is left
        // alone.
        Dispose(false);
    }


    /// <summary>
    /// Высвобождает занятые ресурсы.
    /// </summary>
    public override void Dispose() {
        Dispose(true);
        base.Dispose();
    }


    /// <summary>
    /// Выполняет работу сервиса.
    /// </summary>
    /// <param name="stoppingToken">Токен отмены работы сервиса.</param>
    /// <returns>Задание.</returns>
    protected override async Task ExecuteAsync(CancellationToken stoppingToken) {
        // The queue is created before the listener attaches to it; a failure here is only logged,
        // so starting the listener is still attempted.
        CreateSynchronizationErrorsQueue();
        CreateSynchronizationErrorsListener();
        // A delay of -1 waits indefinitely, and SuppressThrowing lets cancellation complete the
        // await without an exception, so shutdown still reaches the stop call below.
        await Task.Delay(-1, stoppingToken).ConfigureAwait(ConfigureAwaitOptions.SuppressThrowing);
        StopSynchronizationErrorsListener();
    }


    /// <summary>
    /// Высвобождает занятые ресурсы.
    /// </summary>
    /// <param name="disposing">Признак освобождения занятых ресурсов.</param>
    private void Dispose(bool disposing) {
        if (_Disposed) {
            return;
        }
        if (disposing) {
            _SynchronizationErrorsListener?.Dispose();
            base.Dispose();
        }
        _Disposed = true;
    }


    /// <summary>
    /// Создает системную очередь для сообщений об ошибках синхронизации.
    /// </summary>
    private void CreateSynchronizationErrorsQueue() {
        try {
            _MessageBroker.CreateQueue("2AA1FFD15BC948B39B1A017A4CF227B3-CAS-SynchronizationErrors");
        } catch (Exception exception) {
            _Logger.LogError(exception, "Не удалось создать системные очереди сообщений");
        }
    }


    /// <summary>
    /// Создает прослушиватель очереди ошибок синхронизации.
    /// </summary>
    private void CreateSynchronizationErrorsListener() {
        // Stopping any existing listener first means a repeated call replaces the listener instead
        // of leaving the old one running.
        StopSynchronizationErrorsListener();
        try {
            // A missing section falls back to a default SynchronizationConfig, whose IsEnabled
            // default decides whether a listener starts at all.
            var synchronizationConfig = _Configuration.GetSection("synchronization").Get<SynchronizationConfig>() ?? new SynchronizationConfig();
            if (!synchronizationConfig.IsEnabled) {
                return;
            }
            _SynchronizationErrorsListener = new RabbitMqListener(synchronizationConfig.RabbitMq);
            // The handler is attached before Start so that messages delivered right after starting
            // already reach it.
            _SynchronizationErrorsListener.MessageReceived += OnSynchronizationErrorsListenerMessageReceived;
            _SynchronizationErrorsListener.Start("2AA1FFD15BC948B39B1A017A4CF227B3-CAS-SynchronizationErrors");
            _Logger.LogInformation("Произведено подключение прослушивателя очереди ошибок синхронизации.");
        } catch (Exception exception) {
            // A partly built listener is disposed and the field cleared, so later stop calls see
            // null.
            _SynchronizationErrorsListener?.Dispose();
            _SynchronizationErrorsListener = null;
            _Logger.LogError(exception, "Не удалось создать прослушивателя очереди ошибок синхронизации");
        }
    }


    /// <summary>
    /// Останавливает прослушиватель очереди ошибок синхронизации.
    /// </summary>
    private void StopSynchronizationErrorsListener() {
        if (_SynchronizationErrorsListener is null) {
            return;
        }
        try {
            _SynchronizationErrorsListener.Stop();
            _SynchronizationErrorsListener.Dispose();
            _SynchronizationErrorsListener = null;
            _Logger.LogInformation("Произведено отключение прослушивателя очереди ошибок синхронизации.");
        } catch (Exception exception) {
            _Logger.LogError(exception, "Не удалось остановить прослушивателя очереди ошибок синхронизации");
            // The field is cleared even when Stop or Dispose threw, so the failed instance is
            // dropped rather than stopped again.
            _SynchronizationErrorsListener = null;
        }
    }


    /// <summary>
    /// Обработчик события: получено новое сообщение из очереди ошибок синхронизации.
    /// </summary>
    /// <param name="sender">Отправитель события.</param>
    /// <param name="e">Данные события.</param>
    private void OnSynchronizationErrorsListenerMessageReceived(object? sender, BasicDeliverEventArgs e) {
        // Messages arriving while the server is not Idle are skipped with an error log and no
        // exception.
        var serverManager = _ServiceProvider.GetRequiredService<ServerManager>();
        if (serverManager.ServerState != ServerState.Idle) {
            _Logger.LogError("Прослушиватель очереди ошибок синхронизации не может обработать сообщение, так как сервер не находится в нормальном режиме");
            return;
        }
        try {
            var jsonString = Encoding.UTF8.GetString(e.Body.ToArray());
            var error = JsonSerializer.Deserialize<ErrorMessageDto>(jsonString)
                        ?? throw new InvalidOperationException(Resources.SynchronizationErrorMessageHasAnIncorrectFormat);
            // Round-tripping through Unix milliseconds drops sub-millisecond ticks and yields a
            // UTC DateTime, e.g. 12:00:00.1234567 becomes 12:00:00.123; a Local or Unspecified
            // value is read as local time by the DateTimeOffset constructor.
            error.Timestamp = DateTimeOffset.FromUnixTimeMilliseconds(new DateTimeOffset(error.Timestamp).ToUnixTimeMilliseconds()).UtcDateTime;
            // Masking runs before saving so that the stored record carries "***" in place of the
            // password.
            SanitizeErrorMessage(error);
            // A new scope per message gives the repository its own scoped lifetime, disposed when
            // the handler returns.
            using var scope = _ServiceProvider.CreateScope();
            var repository = scope.ServiceProvider.GetRequiredService<IRepository>();
            // Wait blocks the delivery callback until the record is saved, so failures surface in
            // the catch below.
            repository.SynchronizationErrors.CreateAsync(error.ToEntity(), CancellationToken.None).Wait();
        } catch (Exception exception) {
            _Logger.LogError(exception, "Не удалось обработать сообщение из очереди ошибок синхронизации");
            // The exception is rethrown after logging so the code raising the event sees the
            // failure.
            throw;
        }
    }


    /// <summary>
    /// Производит очистку данных переданного сообщения об ошибке синхронизации.
    /// </summary>
    /// <param name="error">Сообщение об ошибке синхронизации.</param>
    private void SanitizeErrorMessage(ErrorMessageDto error) {
        // Null or empty Data has nothing to mask.
        if (string.IsNullOrEmpty(error.Data)) {
            return;
        }
        try {
            var message = JsonSerializer.Deserialize<MessageDto>(error.Data);
            if (message is null) {
                return;
            }
            // Only these three action types are rewritten; any other type leaves Data unchanged.
            switch (message.Type) {
                case ActionType.AddUser:
                case ActionType.UpdateUser:
                    // Reserializing through UserDto keeps only the properties that type maps, and
                    // both nesting levels, the user and the wrapping message, are serialized
                    // again.
                    var user = JsonSerializer.Deserialize<UserDto>(message.Data!);
                    if (user is null) {
                        return;
                    }
                    user.Password = "***";
                    message.Data = JsonSerializer.Serialize(user);
                    error.Data = JsonSerializer.Serialize(message);
                    break;
                case ActionType.ReplaceAccessControlList:
                    // The access-control payload is treated as a generic JSON object; only a
                    // top-level key spelled exactly "password" is masked, and a non-object payload
                    // throws and is caught below.
                    var jsonNode = JsonNode.Parse(message.Data!)?.AsObject();
                    if (jsonNode is null) {
                        return;
                    }
                    if (jsonNode.ContainsKey("password")) {
                        jsonNode["password"] = "***";
                    }
                    message.Data = JsonSerializer.Serialize(jsonNode);
                    error.Data = JsonSerializer.Serialize(message);
                    break;
            }
        } catch (Exception exception) {
            // On any parse failure error.Data keeps the value it arrived with, because it is only
            // assigned after every step succeeds, and the message is still saved.
            _Logger.LogWarning(exception, "Не удалось произвести очистку данных сообщения об ошибке синхронизации");
        }
    }


    #endregion

}
