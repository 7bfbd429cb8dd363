using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Models.EventLog;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Event journal tree contract: a filtered tree of sessions and their records, its export to files,
/// and cleanup of old events. Nodes are bounded by the journal's own ulong event counters, not by
/// time; from marks the oldest returned event and to the newest, and either may be null.
/// GetTreeAsync returns one root node rather than a page, and its refresh flag rebuilds the cached
/// tree. GetNodeAsync pages the first-level records under a session or transaction, with pageNumber
/// and pageSize defaulting to -1 when the caller gives none. Export only starts a job, so
/// ExportWait, GetExportItems and GetExportFile are what observe its completion and results, with
/// each file addressed by its name. The all flag chooses between exporting one top-level page and
/// the whole tree. Clear here takes an age in days, defaulting to 0.
/// </summary>
public interface IEventLogTreeRepository : IRepository<ITreeNode>
{
    /// <summary>
    /// Получить список сессий и их записей.
    /// </summary>
    /// <param name="filterString">Строка фильтра.</param>
    /// <param name="from">Служебный счётчик самого старого возвращаемого события.</param>
    /// <param name="to">Служебный счётчик самого нового возвращаемого события.</param>
    /// <param name="refresh">Пересоздать кэш дерева.</param>
    /// <param name="filterOptions">Опции фильтра.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Список сессий и их записей.</returns>
    public Task<IEventLogTreeNode> GetTreeAsync(
        string filterString,
        ulong? from,
        ulong? to,
        bool refresh = false,
        TreeFilterOptions filterOptions = TreeFilterOptions.Default,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить список записей 1 уровня.
    /// </summary>
    /// <param name="nodeObject">Узел список записей родителя.</param>
    /// <param name="filterString">Строка фильтра.</param>
    /// <param name="from">Служебный счётчик самого старого возвращаемого события.</param>
    /// <param name="to">Служебный счётчик самого нового возвращаемого события.</param>
    /// <param name="filterOptions">Опции фильтра.</param>
    /// <param name="pageNumber">Страница.</param>
    /// <param name="pageSize">Размер страниц.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Список записей определённой сессии/транзакции.</returns>
    public Task<IPaginatedList<IEventLogTreeNode>> GetNodeAsync(
        IIdentifiableObject nodeObject,
        string filterString,
        ulong? from,
        ulong? to,
        TreeFilterOptions filterOptions = TreeFilterOptions.Default,
        int pageNumber = -1,
        int pageSize = -1,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Экспорт коллекции сессий.
    /// </summary>
    /// <param name="filterString">Строка фильтра.</param>
    /// <param name="from">Служебный счётчик самого старого возвращаемого события.</param>
    /// <param name="to">Служебный счётчик самого нового возвращаемого события.</param>
    /// <param name="filterOptions">Опции фильтра.</param>
    /// <param name="all">Экспорт в файлы одной страницы верхнего уровня или выгрузка всего дерева</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Статус задания экспорта.</returns>
    public Task Export(
        string filterString,
        ulong? from,
        ulong? to,
        TreeFilterOptions filterOptions = TreeFilterOptions.Default,
        bool all = false,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Ожидание завершения задания экспорта.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Статус завершения задания экспорта.</returns>
    public Task ExportWait(CancellationToken cancellationToken = default);

    /// <summary>
    /// Список готовых к скачиванию файлов.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Экспортированные файлы.</returns>
    public Task<EventLogExportItem[]> GetExportItems(CancellationToken cancellationToken = default);

    /// <summary>
    /// Удалить файл экспорта.
    /// </summary>
    /// <param name="name">Имя файла.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    public Task DeleteExportItem(string name, CancellationToken cancellationToken = default);

    /// <summary>
    /// Экспортировать в файл.
    /// </summary>
    /// <param name="name">Имя файла.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Статус экспорта.</returns>
    public Task<string> GetExportFile(string name, CancellationToken cancellationToken);

    /// <summary>
    /// Удаление событий.
    /// </summary>
    /// <param name="days">Удалить события старше указанного количества дней.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    public Task Clear(int days = 0, CancellationToken cancellationToken = default);
}
