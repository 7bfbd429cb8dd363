/*
 * Declares the ticket data contract: loading, creating, updating and deleting tickets; running
 * their approval workflow; and managing their history and comments. A ticket is usually addressed
 * by its integer id, while comments and property qualifiers are passed as IIdentifiableObject. The
 * workflow follows a fixed order: BusinessProcessCommandsAsync returns the commands available for
 * the ticket's process type and approval stage, and ExecuteBusinessProcessCommandAsync then runs
 * one of them by its command number. The using alias binds IdentifiableObjectType to the type in
 * Data.Interfaces.Enums, so GetByIdAsync keeps that meaning no matter what other imported
 * namespaces contain.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using IdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.IdentifiableObjectType;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Unlike the other repository interfaces, this one has no summary of its own and inherits the
/// generic IDataService contract with ITicket as its model. Creation starts from GetTemplateAsync,
/// which takes no arguments and returns an IPropertyOwnerResponse to fill in before calling
/// CreateAsync. Approval stages are identified by their number within the ticket, not by a global
/// id, so RemoveApprovementStageAsync and SetApprovementStageUserAsync always take both the ticket
/// id and the stage number. A null userId in ExecuteBusinessProcessCommandAsync means the command
/// runs as the current user. GetTableAsync and SearchAsync page their results with pageNumber and
/// pageSize, and GetTableAsync also accepts null filter and sort lists.
/// </summary>
public interface ITicketDataService : IDataService<ITicket>
{
    /// <summary>
    /// Получить шаблон заявки для создания
    /// </summary>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Шаблон заявки</returns>
    Task<IPropertyOwnerResponse> GetTemplateAsync(CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить заявку по идентификатору
    /// </summary>
    /// <param name="ticketId">Идентификатор </param>
    /// <param name="typeId">Тип объекта</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Полная информация о заявке</returns>
    Task<ITicket> GetByIdAsync(int ticketId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить дополнительые свойства для заявки
    /// </summary>
    /// <param name="ticketId">Идентификатор заявки</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Дополнительные свойства заявки</returns>
    Task<IPropertyOwnerResponse?> GetAdditionalPropertiesAsync(int ticketId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить элементы отображения заявки
    /// </summary>
    /// <param name="ticketId">Идентификатор заявки</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Элементы отображения заявки</returns>
    Task<List<IBusinessProcessDisplayItem>> GetBusinessProcessDisplayItemsAsync(int ticketId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить команды, в зависимости от типа процесса и этапа согласования
    /// </summary>
    /// <param name="ticketId">Идентификатор заявки</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Команды заявки</returns>
    Task<List<IBusinessProcessCommand>> BusinessProcessCommandsAsync(int ticketId, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Выполнить выбранную команду заявки
    /// </summary>
    /// <param name="ticketId">Идентификатор заявки</param>
    /// <param name="commandNumber">Номер команды</param>
    /// <param name="note">Комментарий</param>
    /// <param name="userId">Идентификатор пользователя,идентификатор пользователя от имени которого инициируются команды.если равно null, то инициируются от имени текущего авторизованого пользователя.</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task ExecuteBusinessProcessCommandAsync(int ticketId, int commandNumber, string note, int? userId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Отозвать заявку
    /// </summary>
    /// <param name="ticketId">Идентификатор заявки</param>
    /// <param name="note">Комментарий</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task RevokeAsync(int ticketId, string note, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить таблицу заявок
    /// </summary>
    /// <param name="filters">Условия фильтрации таблицы</param>
    /// <param name="sorts">Условия сортировки таблицы</param>
    /// <param name="type">Тип таблицы</param>
    /// <param name="pageNumber">Номер страницы для таблицы с пагинацией</param>
    /// <param name="pageSize">Количество записей на странице для таблицы с пагинацией</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Таблица</returns>
    Task<ITable> GetTableAsync(List<IColumnFilterData>? filters, List<IColumnOrderData>? sorts, TicketTableType type, int pageNumber, int pageSize, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить список уникальных значений ячеек заявки для указанного свойства
    /// </summary>
    /// <param name="propertyQualifierId">Идентификатор определения свойства</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Список уникальных значений ячеек</returns>
    Task<IAblePropertyValues> GetUniqueCellValuesAsync(IIdentifiableObject propertyQualifierId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Создать заявку
    /// </summary>
    /// <param name="request">Запрос на создания заявки</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Заявка</returns>
    Task<ITicket> CreateAsync(ICreateTicketRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновить заявку
    /// </summary>
    /// <param name="request">Запрос на обновление заявки</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Заявка</returns>
    Task<ITicket> UpdateAsync(IUpdateTicketRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удалить заявку
    /// </summary>
    /// <param name="ticketId">Идентификатор удаляемой заявки</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task DeleteAsync(int ticketId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Добавить этап согласования для заявки
    /// </summary>
    /// <param name="ticketId">Идентификатор заявки</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Заявка с новым этапом согласования</returns>
    Task<ITicket> AddApprovementStageAsync(int ticketId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удалить этап согласования заявки
    /// </summary>
    /// <param name="ticketId">Идентификатор заявки</param>
    /// <param name="approvementStageNumber">Номер этапа согласования заявки</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task RemoveApprovementStageAsync(int ticketId, int approvementStageNumber, CancellationToken cancellationToken = default);

    /// <summary>
    /// Установить пользователя, ответственного за заявку, для текущего этапа согласования
    /// </summary>
    /// <param name="ticketId">Идентификатор заявки</param>
    /// <param name="approvementStageNumber">Номер этапа согласования заявки</param>
    /// <param name="userId">Идентификатор пользователя</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task SetApprovementStageUserAsync(int ticketId, int approvementStageNumber, int userId, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Отправка сообщения администратору системы.
    /// </summary>
    /// <param name="ticketId">Идентификатор заявки</param>
    /// <param name="note">Текст сообщения</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task ReportToAdministratorAsync(int ticketId, string note, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить историю заявки
    /// </summary>
    /// <param name="ticketId">Идентификатор заявки</param>
    /// <param name="systemEvents">Признак "Получать системные события"</param>
    /// <param name="usersComments">Признак "Получать комментарии пользователей"</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>История заявки</returns>
    Task<List<ITicketMessage>> GetTicketHistoryAsync(int ticketId, bool systemEvents, bool usersComments, CancellationToken cancellationToken = default);

    /// <summary>
    /// Поиск заявок по тексту
    /// </summary>
    /// <param name="searchText">Текст для поиска по наименованию, коду, номеру</param>
    /// <param name="pageNumber">Номер страницы для таблицы с пагинацией</param>
    /// <param name="pageSize">Количество записей на странице для таблицы с пагинацией</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Результаты поиска</returns>
    Task<List<ITicketBaseInfo>> SearchAsync(string searchText, int pageNumber, int pageSize, CancellationToken cancellationToken = default);
    #region History

    /// <summary>
    /// Создать комментарий к заявке
    /// </summary>
    /// <param name="source">Обьект для идентификации заявки</param>
    /// <param name="text">Текст комментария</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Заявка</returns>
    Task<ITicketMessage> CreateCommentAsync(
        IIdentifiableObject source,
        string text,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Изменить комментарий к заявке
    /// </summary>
    /// <param name="ticketMessageIdentifier">Обьект для идентификации комментария</param>
    /// <param name="text">Текст комментария</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Заявка</returns>
    Task<ITicketMessage> EditCommentAsync(IIdentifiableObject ticketMessageIdentifier, string text, CancellationToken cancellationToken);

    /// <summary>
    /// Удалить комментарий к заявке
    /// </summary>
    /// <param name="ticketMessageId">Идентификатор комментария</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task RemoveCommentAsync(int ticketMessageId, CancellationToken cancellationToken);
    #endregion
}
