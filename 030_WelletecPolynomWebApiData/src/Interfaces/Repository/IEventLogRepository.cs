using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Контракт работы с данными журнала регистрации событий.
/// </summary>
public interface IEventLogRepository : IRepository
{
    /// <summary>
    /// Получить информацию о корне.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Информация о корне.</returns>
    Task<IEventLogRoot> Root(CancellationToken cancellationToken);

    /// <summary>
    /// Получить сессии.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Сессии.</returns>
    Task<List<ISessionRecordsGroup>> SessionRecords(CancellationToken cancellationToken);

    /// <summary>
    /// Получить транзакции для определенного объекта.
    /// </summary>
    /// <param name="parent">Объект для которого необходимо получить события.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Сессии.</returns>
    Task<List<ITransactionRecordsGroup>> TransactionRecords(IIdentifiableObject parent,CancellationToken cancellationToken);

    /// <summary>
    /// Получить события определенного объекта.
    /// </summary>
    /// <param name="parent">Объект для которого необходимо получить события.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>События.</returns>
    Task<List<IEventRecord>> EventRecords(IIdentifiableObject parent,CancellationToken cancellationToken);

    /// <summary>
    /// Получить параметры журнала регистрации событий.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Параметры журнала регситрации событий.</returns>
    Task<IEventLogSettings> Settings(CancellationToken cancellationToken);

    /// <summary>
    /// Обновить настройки журнала регистрации событий.
    /// </summary>
    /// <param name="settings">Настроки.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task<IEventLogSettings> UpdateSettings(IEventLogSettings settings, CancellationToken cancellationToken);

    /// <summary>
    /// Очистить события.
    /// </summary>
    Task Clear(CancellationToken cancellationToken=default);
    
    /// <summary>
    /// Получить группу событий для сессии определённого объекта.
    /// </summary>
    /// <param name="identifier">Объект.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Группа событий для сессии объекта.</returns>
    Task<ISessionRecordsGroup> GetSessionRecordGroup(IIdentifiableObject identifier,CancellationToken cancellationToken);

    /// <summary>
    /// Получить группу событий для транзакции определённого объекта.
    /// </summary>
    /// <param name="identifier">Объект.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Группа событий для транзакции объекта.</returns>
    Task<ITransactionRecordsGroup> GetTransactionRecordGroup(IIdentifiableObject identifier,CancellationToken cancellationToken);

    /// <summary>
    /// Получить событие для объекта.
    /// </summary>
    /// <param name="identifier">Объект.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Событие для объекта.</returns>
    Task<IEventRecord> GetEventRecord(IIdentifiableObject identifier,CancellationToken cancellationToken);
}
