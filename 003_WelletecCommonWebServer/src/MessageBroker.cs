using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.DataModels.Synchronization;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Server.Helpers;
using System.Linq.Expressions;
using Welletec.Common.Web.Server.Extensions;
using Welletec.Common.Web.Repositories;

namespace Welletec.Common.Web.Server;

/// <summary>
/// Брокер сообщений.
/// </summary>
internal class MessageBroker : IMessageBroker {

    #region = = = = = = = = = = Fields = = = = = = = = = =

    private readonly IConfiguration _Configuration;
    private readonly ILogger<MessageBroker> _Logger;

    #endregion


    #region = = = = = = = = = = = = Constructor = = = = = = = = = = = =

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="configuration">Конфигурация.</param>
    /// <param name="logger">Регистратор событий.</param>
    public MessageBroker(IConfiguration configuration, ILogger<MessageBroker> logger) {
        _Configuration = configuration;
        _Logger = logger;
    }


    #endregion


    #region = = = = = = = = = = = = Methods = = = = = = = = = = = =

    /// <summary>
    /// Передает сообщение синхронизации в очереди исходящих сообщений синхронизации.
    /// </summary>
    /// <param name="message">Сообщение синхронизации.</param>
    public void PostSynchronizationMessage(MessageDto message) {
        // GetClientConfiguration runs on the calling thread as the Start argument, so missing
        // settings throw MessageBrokerException to the caller. Everything inside the thread is
        // fire-and-forget, and failures there are only logged.
        new Thread((config) => {
                try {
                    var client = new RabbitMqClient((RabbitMqConfig)config!, _Logger);
                    // Target queues are looked up at send time, so the message reaches only the
                    // matching queues that exist on the broker at that moment.
                    var queuesNames = GetOutgoingSyncQueuesNames(client, CancellationToken.None).GetAwaiter().GetResult();
                    client.SendMessageAsync(message, queuesNames, CancellationToken.None).Wait();
                } catch (Exception exception) {
                    _Logger.LogError(exception, "Не удалось передать сообщение в очередь.");
                }
            }).Start(GetClientConfiguration());
    }


    /// <summary>
    /// Передает сообщение синхронизации в очереди исходящих сообщений синхронизации.
    /// </summary>
    /// <param name="message">Сообщение синхронизации.</param>
    /// <param name="queuesNames">Наименования очередей.</param>
    public void PostSynchronizationMessage(MessageDto message, List<string> queuesNames) {
        // The caller's list is used as given. The errors queue is not filtered out here.
        new Thread((config) => {
                try {
                    var client = new RabbitMqClient((RabbitMqConfig)config!, _Logger);
                    client.SendMessageAsync(message, queuesNames, CancellationToken.None).Wait();
                } catch (Exception exception) {
                    _Logger.LogError(exception, "Не удалось передать сообщение в очередь.");
                }
            }).Start(GetClientConfiguration());
    }


    /// <summary>
    /// Асинхронно передает сообщение синхронизации в очереди исходящих сообщений синхронизации.
    /// </summary>
    /// <param name="message">Сообщение синхронизации.</param>
    /// <param name="cancellationToken">Маркер отмены операции.</param>
    /// <returns>Асинхронная задача.</returns>
    public async Task SendSynchronizationMessageAsync(MessageDto message, CancellationToken cancellationToken) {
        // Settings are re-read from configuration on every call; nothing is cached in this class.
        var client = new RabbitMqClient(GetClientConfiguration(), _Logger);
        // The queue lookup ignores cancellationToken; only the send observes it.
        var queuesNames = GetOutgoingSyncQueuesNames(client, CancellationToken.None).GetAwaiter().GetResult();
        await client.SendMessageAsync(message, queuesNames, cancellationToken);
    }


    /// <summary>
    /// Асинхронно передает сообщение синхронизации в очереди исходящих сообщений синхронизации.
    /// </summary>
    /// <param name="message">Сообщение синхронизации.</param>
    /// <param name="queuesNames">Наименования очередей.</param>
    /// <param name="cancellationToken">Маркер отмены операции.</param>
    /// <returns>Асинхронная задача.</returns>
    public async Task SendSynchronizationMessageAsync(MessageDto message, List<string> queuesNames, CancellationToken cancellationToken) {
        var client = new RabbitMqClient(GetClientConfiguration(), _Logger);
        await client.SendMessageAsync(message, queuesNames, cancellationToken);
    }


    /// <summary>
    /// Создает очередь в брокере сообщений.
    /// </summary>
    /// <param name="name">Наименование очереди.</param>
    public void CreateQueue(string name) {
        // This runs synchronously, and both configuration and client exceptions reach the caller.
        var client = new RabbitMqClient(GetClientConfiguration(), _Logger);
        client.CreateQueue(name);
    }


    /// <summary>
    /// Асинхронно выполняет запрос на получение списка очередей брокера сообщений.
    /// </summary>
    /// <param name="cancellationToken">Маркер отмены выполнения операции.</param>
    /// <returns>Список очередей брокера сообщений.</returns>
    public async Task<IReadOnlyList<IMessageBrokerQueue>> GetQueuesAsync(CancellationToken cancellationToken) {
        var client = new RabbitMqClient(GetClientConfiguration(), _Logger);
        return await client.GetQueuesAsync(cancellationToken);
    }


    /// <summary>
    /// Асинхронно получает признак активности брокера сообщений.
    /// </summary>
    /// <param name="cancellationToken">Маркер отмены выполнения операции.</param>
    /// <returns>Признак активности брокера сообщений.</returns>
    public async Task<bool> GetIsActiveAsync(CancellationToken cancellationToken) {
        var client = new RabbitMqClient(GetClientConfiguration(), _Logger);
        return await client.GetIsActiveAsync(cancellationToken);
    }


    /// <summary>
    /// Асинхронно очищает очереди брокера сообщений.
    /// </summary>
    /// <param name="queuesNames">Наименования очередей.</param>
    /// <param name="cancellationToken">Маркер отмены выполнения операции.</param>
    /// <returns>Асинхронная задача.</returns>
    public async Task ClearQueuesAsync(List<string> queuesNames, CancellationToken cancellationToken) {
        var client = new RabbitMqClient(GetClientConfiguration(), _Logger);
        await client.ClearQueuesAsync(queuesNames, cancellationToken);
    }


    /// <summary>
    /// Асинхронно очищает очереди синхронизации.
    /// </summary>
    /// <returns>Асинхронная задача.</returns>
    public async Task ClearSynchronizationQueuesAsync(CancellationToken cancellationToken) {
        var client = new RabbitMqClient(GetClientConfiguration(), _Logger);
        // Only outgoing synchronisation queues are cleared. The errors queue is excluded by
        // GetOutgoingSyncQueuesNames.
        var queuesNames = GetOutgoingSyncQueuesNames(client, CancellationToken.None).GetAwaiter().GetResult();
        await client.ClearQueuesAsync(queuesNames, cancellationToken);
    }


    /// <summary>
    /// Получает конфигурацию клиента брокера сообщений.
    /// </summary>
    /// <returns>Конфигурация клиента брокера сообщений.</returns>
    private RabbitMqConfig GetClientConfiguration() {
        // A missing section and a section that binds to null both raise the same
        // MessageBrokerException.
        var configurationSection = _Configuration.GetSection("synchronization:rabbitMq");
        if (configurationSection is null || !configurationSection.Exists()) {
            throw new MessageBrokerException(Resources.MessageBrokerConnectionParametersHaveNotBeenSpecified);
        }
        var config = configurationSection.Get<RabbitMqConfig>();
        if (config is null) {
            throw new MessageBrokerException(Resources.MessageBrokerConnectionParametersHaveNotBeenSpecified);
        }
        return config;
    }


    /// <summary>
    /// Асинхронно выполняет запрос на получение списка наименований очередей исходящих сообщений.
    /// </summary>
    /// <param name="client">Клиент брокера сообщений.</param>
    /// <param name="cancellationToken">Маркер отмены выполнения запроса.</param>
    /// <returns>Список наименований очередей исходящих сообщений.</returns>
    private async Task<List<string>> GetOutgoingSyncQueuesNames(IMessageBrokerClient client, CancellationToken cancellationToken) {
        // A queue counts as outgoing when its name matches Globals.SynchronizationQueueNameRegex.
        // The explicit name check keeps the errors queue out even if the pattern matches it. That
        // literal must stay identical to the one MessageBrokerListener creates and listens on.
        var queues = await client.GetQueuesAsync(cancellationToken);
        var result = queues
            .Where(item => item.Name != "2AA1FFD15BC948B39B1A017A4CF227B3-CAS-SynchronizationErrors" && Globals.SynchronizationQueueNameRegex.IsMatch(item.Name))
            .Select(item => item.Name)
            .ToList();
        return result;
    }


    #endregion
}
