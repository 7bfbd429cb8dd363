/*
 * Sends a full snapshot of organization data through the message broker so receivers can rebuild
 * their copy. The method reads the repository timestamp, exports and serializes all data, deletes
 * old synchronization errors, and clears pending messages. It then sends one ExportAll message
 * stamped with that timestamp. A null queue list targets all synchronization queues, while a list
 * limits both the clearing and the sending to the named queues.
 */
using System.Text.Json;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.DataModels.Synchronization;
using Welletec.Common.Web.Repositories;
using Welletec.Extensions;

namespace Welletec.Common.Web.Server.Synchronization;

/// <summary>
/// Класс OrganizationSynchronizer представляет синхронизатор данных организации.
/// </summary>
/// <param name="repository">Объект, представляющий хранилище данных организации.</param>
/// <param name="messageBroker">Объект, представляющий брокер сообщений.</param>
internal class OrganizationSynchronizer(IRepository repository, IMessageBroker messageBroker)
{
    private readonly IRepository      _Repository    = repository;
    private readonly IMessageBroker _MessageBroker = messageBroker;

    /// <summary> 
    /// Метод ExportAllAsync экспортирует все данные организации для синхронизации с указанным набором предназначенных для синхронизации очередей.
    /// </summary>
    /// <param name="queues">Набор предназначенных для синхронизации очередей.</param>
    /// <param name="cancellationToken">Токен уведомлений об отмене операции.</param>
    public async Task ExportAllAsync(List<string>? queues, CancellationToken cancellationToken)
    {
        // A null timestamp means nothing needs synchronizing. The method throws before anything is
        // exported or cleared.
        var timestamp = await _Repository.GetTimestamp(cancellationToken);
        if (timestamp == null)
        {
            throw new InvalidOperationException(Resources.ThereAreNoChangesRequiringSynchronization);
        }

        var exporter         = new OrganizationExporter(_Repository);
        var data             = await exporter.ExportAllAsync(cancellationToken);
        // Export and serialization finish before any queue or error record is touched. A failure
        // there leaves existing messages and errors in place.
        var serializedData   = JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);

        // An empty list deletes no errors and passes an empty list to the broker, unlike null.
        if (queues == null)
        {
            await _Repository.SynchronizationErrors.DeleteAllAsync(cancellationToken);
            await _MessageBroker.ClearSynchronizationQueuesAsync(cancellationToken);
        }
        else
        {
            foreach (var queue in queues)
            {
                await _Repository.SynchronizationErrors.DeleteByQueueAsync(queue, cancellationToken);
            }

            await _MessageBroker.ClearQueuesAsync(queues, cancellationToken);
        }

        // The repository timestamp is in Unix milliseconds; for example, 1500 becomes 1.5 seconds
        // after the epoch, as UTC.
        var message = new MessageDto
        {
            Type      = ActionType.ExportAll,
            Timestamp = DateTimeOffset.FromUnixTimeMilliseconds(timestamp.Value).UtcDateTime,
            Data      = serializedData
        };

        // Sending is the last step, so receivers see the snapshot only after their stale messages
        // and errors have been cleared.
        if (queues == null)
        {
            await _MessageBroker.SendSynchronizationMessageAsync(message, cancellationToken);
        }
        else
        {
            await _MessageBroker.SendSynchronizationMessageAsync(message, queues, cancellationToken);
        }
    }
}
