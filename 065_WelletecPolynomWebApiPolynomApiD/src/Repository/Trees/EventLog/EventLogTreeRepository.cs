/*
 * Keeps one cached event-log tree per repository instance, pages its nodes and runs background
 * clear and export jobs over the session's event log. GetTreeAsync and GetNodeAsync both go
 * through EnsureEventLogTreeAsync, which builds the tree when there is none (or on refresh) and
 * refilters it only when the filter inputs change, so page requests reuse the same filtered tree.
 * Child nodes are mapped with MapToTreeNode, which sets date, user, reference, icon and color for
 * each record kind. Clear and Export each keep at most one job in a field; the job's Complete
 * progress step clears that field and unsubscribes the handler. Export files are written under a
 * per-session folder, and listing, fetching and deleting them all go through
 * ResolveExportFilePath.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Extensions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using IIdentifiableObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IPaginatedList = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IPaginatedList<Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView.IEventLogTreeNode>;
using ITreeNode = Welletec.Polynom.Api.ITreeNode;
using TreeFilterOptions = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.TreeFilterOptions;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

#pragma warning disable CA1416
#nullable enable
namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees.EventLog
{
    /// <summary>
    /// Репозиторий узлов журнала событий.
    /// </summary>
    public class EventLogTreeRepository : Repository, IEventLogTreeDataService
    {
        #region Поля

        /// <summary>
        /// Дерево журнала событий.
        /// </summary>
        private IEventLogTree? _eventLogTree = default;

        /// <summary>
        /// Старая строка фильтрации.
        /// </summary>
        private string _filterString = string.Empty;

        /// <summary>
        /// Старые опции фильтрации.
        /// </summary>
        private TreeFilterOptions _filterOptions = TreeFilterOptions.Default;

        /// <summary>
        /// Старая дата фильтрации "... То".
        /// </summary>
        private ulong? _to = default;

        /// <summary>
        /// Старая дата фильтрации "... От".
        /// </summary>
        private ulong? _from = default;

        /// <summary>
        /// Задача очистки журнала событий.
        /// </summary>
        private IWorker? _clearJob;

        /// <summary>
        /// Задача экспорта журнала событий.
        /// </summary>
        private IWorker? _exportJob;

        /// <summary>
        /// Файл журнала событий.
        /// </summary>
        private const string ExportFileName = "eventlog-export";

        #endregion Поля

        #region Свойства

        /// <summary>
        /// Интерфейс журналирования.
        /// </summary>
        public ILogger<EventLogTreeRepository> Logger { get; }

        /// <summary>
        /// Starts the clear and export jobs; StartJob returns the IWorker kept in _clearJob or
        /// _exportJob, which later calls wait on or cancel.
        /// </summary>
        public IWorkerService WorkerService { get; }

        #endregion Свойства

        #region Конструктор

        /// <summary>
        /// Конструктор <see cref="EventLogTreeRepository"/>.
        /// </summary>
        /// <param name="logger">Интерфейс журналирования.</param>
        /// <param name="mapper">Маппер.</param>
        /// <param name="session">Сессия.</param>
        public EventLogTreeRepository(ILogger<EventLogTreeRepository> logger, IPolynomApiMapper mapper, IWorkerService workerService, ISession session)
            : base(mapper, session)
        {
            Logger = logger;
            WorkerService = workerService;
        }

        /// <summary>
        /// Converts a contract identifier into the API identifier used by Session.Objects.Get,
        /// passing TypeId as its integer value.
        /// </summary>
        private ApiObjectIdentifier CreateIdentifier(IIdentifiableObject identifier) => CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId);

        /// <summary>
        /// A null contract identifier is passed on as null, so the comparison never dereferences
        /// it; otherwise the type id is carried over by its integer value into the data-layer
        /// identifiable type.
        /// </summary>
        private bool IdentifierEquals(IApiObject? src, IIdentifiableObject? dst) => IdentifierEquals(src, dst is null ? null : IdentifiableObject.Create(dst.ObjectId, (Welletec.Polynom.Web.Api.Data.Base.IdentifiableObjectType)(int)dst.TypeId));

        #endregion Конструктор

        #region Методы

        /// <summary>
        /// Создать дерево журнала событий.
        /// </summary>
        /// <param name="filterString">Строка фильтрации.</param>
        /// <param name="from">Дата фильтрации "... От".</param>
        /// <param name="to">Дата фильтрации "... До".</param>
        /// <param name="refresh">Обновить объекты Welletec.Polynom API при получении данных с сервера приложений.</param>
        /// <param name="filterOptions">Опции фильтрации.</param>
        /// <param name="cancellationToken">Отмена задачи.</param>
        private async Task<IEventLogTree> EnsureEventLogTreeAsync(string filterString,
            ulong? from,
            ulong? to,
            bool refresh = false,
            TreeFilterOptions filterOptions = TreeFilterOptions.Default,
            CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                try
                {
                    // With refresh, the old tree's filter is cleared and the session objects are
                    // reloaded before a new tree is built; without it, an existing tree is kept as
                    // is.
                    if (refresh)
                    {
                        if (_eventLogTree != null)
                        {
                            _eventLogTree.ClearFilter();
                            _eventLogTree = default;
                        }
                        // The new tree does not carry the cached filter; the check below
                        // always re-applies it after a refresh.
                        Session.Objects.Refresh();
                        _eventLogTree = Session.Objects.CreateEventLogTree();
                    }
                    else if (_eventLogTree == null)
                    {
                        _eventLogTree = Session.Objects.CreateEventLogTree();
                    }

                    // The tree is refiltered on refresh or when one of the four filter inputs differs
                    // from the values cached below, so repeated page requests with the same filter
                    // reuse the existing filter state.
                    if (refresh || !string.Equals(_filterString, filterString)
                        || _filterOptions != filterOptions
                        || _from != from
                        || _to != to)
                    {
                        // The filter is dropped only when there is no text, "from" is exactly
                        // 0 and "to" is null or 0; a null "from" with empty text still goes
                        // through Filter with no dates.
                        if (string.IsNullOrEmpty(filterString) && from == 0 && (to == default || to == 0))
                        {
                            _eventLogTree.ClearFilter();
                        }
                        else
                        {
                            DateTime? f = default;
                            // For ulong? the default is null, so this tests for a supplied value;
                            // 0 is not null and is mapped to DateTime.MinValue. For example, empty
                            // text, from 0 and to 5000 reach this branch and filter from
                            // DateTime.MinValue up to Unix second 5000.
                            if (from != default)
                            {
                                f = from == 0 ? DateTime.MinValue : from.Value.UnixTimeStampToDateTime();
                            }

                            DateTime? t = default;
                            // A "to" of 0 means "up to now" and is read from the local clock at
                            // the moment of filtering, so the same cached 0 is not refiltered on
                            // later calls even as time moves on.
                            if (to != default)
                            {
                                t = to == 0 ? DateTime.Now : to.Value.UnixTimeStampToDateTime();
                            }

                            _eventLogTree.Filter(filterString, f, t);
                        }

                        // The cache is written only after ClearFilter or Filter returns; if either
                        // throws, the old values stay and the next call tries the filter again.
                        // filterOptions takes part only in this cache and in the change check and
                        // is not passed to Filter.
                        _filterString = filterString;
                        _filterOptions = filterOptions;
                        _from = from;
                        _to = to;
                    }

                    return _eventLogTree;
                }
                catch (Exception e)
                {
                    // Logs and rethrows with the original stack; public callers log again and
                    // convert the exception through HandleException.
                    Logger.LogError(e, e.Message);
                    throw;
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Returns only the root node of the (possibly refiltered) tree. It is mapped directly, not
        /// through MapToTreeNode, so no record-specific date, user or icon color is set. Leaf is
        /// true when the root has no children, e.g. when the filter matches nothing.
        /// </summary>
        public async Task<IEventLogTreeNode> GetTreeAsync(string filterString,
            ulong? from,
            ulong? to,
            bool refresh = false,
            TreeFilterOptions filterOptions = TreeFilterOptions.Default,
            CancellationToken cancellationToken = default)
        {
            try
            {
                // Passes refresh through, so a client can force a fresh tree here; GetNodeAsync
                // never refreshes.
                var apiTree = await EnsureEventLogTreeAsync(filterString, from, to, refresh, filterOptions, cancellationToken);
                var rn = apiTree.RootNode;
                var rootNode = base.Mapper.Map<ITreeNode, EventLogTreeNode>(rn);
                rootNode.Leaf = rn.Children.Count == 0;
                rootNode.IconCode = Mapper.MapIconCode(rn);
                return rootNode;
            }
            catch (Exception e)
            {
                Logger.LogError(e, e.Message);
                throw base.HandleException(e);
            }
        }
        #endregion

        #region Private

        /// <summary>
        /// Получить объект <see cref="ITreeNode"/> из Welletec.Polynom API,
        /// к которому принадлежит переданный объект <see cref="IdentifiableObject"/>.
        /// </summary>
        /// <param name="apiTree">Объект дерева из Welletec.Polynom API.</param>
        /// <param name="parentNode">Объект, содержащий идентификатор объекта из Welletec.Polynom API,
        /// к которому принадлежит дочерний узел.</param>
        private ITreeNode? GetParentTreeNode(IEventLogTree apiTree, IIdentifiableObject parentNode)
        {
            try
            {
                // When the requested parent is the root itself, it is returned without a lookup
                // through Session.Objects.
                if (IdentifierEquals(apiTree.RootNode.NodeObject, parentNode))
                {
                    return apiTree.RootNode;
                }
                else
                {
                    // Resolves the identifier to an API object through the session and searches
                    // the whole tree below the root; only the first match is used, and no match
                    // gives null.
                    var la = apiTree.RootNode.FindNodeRecursive(Session.Objects.Get<IApiObject>(CreateIdentifier(parentNode)));
                    return la.Count == 0 ? null : la[0];
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, e.Message);
                throw base.HandleException(e);
            }
        }

        /// <summary>
        /// Преобразовать в объект <see cref="EventLogTreeNode"/>.
        /// </summary>
        /// <param name="node">Объект.</param>
        private EventLogTreeNode MapToTreeNode(ITreeNode node)
        {
            // Sets shared defaults first: Leaf from the child count, the mapper's icon and
            // IconColor 0. The switch below overwrites them per record kind.
            var n = Mapper.Map<ITreeNode, EventLogTreeNode>(node);
            n.Leaf = node.Children.Count == 0;
            n.IconCode = Mapper.MapIconCode(node);
            n.IconColor = 0;

            // The icon and color set above are defaults that each record type may replace; a
            // rolled-back or error record gets its own icon and color.
            switch (node.NodeObject)
            {
                case IEventRecord er:
                    n.DateTime = er.DateTime;
                    n.UserName = er.User?.DisplayName;
                    // Error is checked before RolledBack, so an error record that was also rolled
                    // back gets the error icon and color.
                    if (er.Type == EventRecordType.Error)
                    {
                        n.IconCode = 63174;
                        n.IconColor = 16007990;
                    }
                    else if (er.Result == TransactionRecordsGroupResult.RolledBack)
                    {
                        n.IconCode = 57868;
                        n.IconColor = 16762239;
                    }

                    var reference = er.Reference;
                    // When the record has no reference, n.Reference keeps whatever the mapper
                    // produced; the other cases set it to default explicitly.
                    if (reference != null)
                    {
                        // Name and icon are copied onto the mapped reference after mapping, so
                        // they win over any values the mapper set.
                        n.Reference = Mapper.Map<IReference, LoggedObject>(er.Reference);
                        n.Reference.Name = reference.Name;
                        n.Reference.IconCode = Mapper.MapIconCode(er.Reference);
                    }

                    break;

                case ISessionRecordsGroup srg:
                    // Session groups are shown by module name instead of the mapped name, dated by
                    // their opening time.
                    n.Name = srg.ModuleName;
                    n.DateTime = srg.OpeningDateTime;
                    n.UserName = srg.User?.DisplayName;
                    n.Reference = default;
                    // Session results other than these three fall through and keep IconColor 0
                    // with the default icon.
                    switch (srg.SessionResult)
                    {
                        case SessionRecordsGroupResult.Closed:
                            n.IconColor = 3706428;
                            break;

                        case SessionRecordsGroupResult.Opened:
                            n.IconColor = 12434877;
                            break;

                        case SessionRecordsGroupResult.Failed:
                            n.IconColor = 16007990;
                            break;
                    }

                    break;

                case ITransactionRecordsGroup trg:
                    n.DateTime = trg.OpeningDateTime;
                    n.UserName = trg.User?.DisplayName;
                    n.Reference = default;
                    // Rolled-back transaction groups get the same icon and color as rolled-back
                    // event records.
                    if (trg.TransactionResult == TransactionRecordsGroupResult.RolledBack)
                    {
                        n.IconCode = 57868;
                        n.IconColor = 16762239;
                    }

                    break;

                // The root has no date, user or reference, so all three are reset after mapping.
                case IEventLogRoot:
                    n.DateTime = default;
                    n.UserName = default;
                    n.Reference = default;
                    break;
            }

            return n;
        }

        #endregion

        #region Публичные

        /// <summary>
        /// Returns one page of the children of the given node from the cached tree, refiltering
        /// first only if the filter inputs changed. Paging, totals and the handling of pageNumber
        /// or pageSize of 0 come from PaginatedListFactory.
        /// </summary>
        public async Task<IPaginatedList> GetNodeAsync(IIdentifiableObject nodeObject,
            string filterString,
            ulong? from,
            ulong? to,
            TreeFilterOptions filterOptions = TreeFilterOptions.Default,
            int pageNumber = default,
            int pageSize = default,
            CancellationToken cancellationToken = default)
        {
            try
            {
                var apiTree = await EnsureEventLogTreeAsync(filterString, from, to, filterOptions: filterOptions, cancellationToken: cancellationToken);
                var node = GetParentTreeNode(apiTree, nodeObject);
                // A node that cannot be found and a node with no children both give an empty list
                // rather than an error.
                if (node == null || node.Children.Count == 0)
                {
                    return new Plugins.Contracts.Models.Base.PaginatedList<IEventLogTreeNode>();
                }

                var page = PaginatedListFactory.CreatePaginatedList(node.Children, pageNumber, pageSize,
                    IEventLogTreeNode (node) =>
                    {
                        var n = MapToTreeNode(node);
                        // Marks children whose name contains the filter text, ignoring case; e.g.
                        // a node named "Login failed" with filter "LOGIN" gets
                        // FilterConditionApply = true, while nodes kept only by the date range
                        // stay unmarked.
                        if (!string.IsNullOrEmpty(filterString) && n.Name != null && n.Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                        {
                            n.FilterConditionApply = true;
                        }

                        return n;
                    }, cancellationToken);
                // The factory result is copied field by field into the contract PaginatedList type
                // returned by this interface.
                return new Plugins.Contracts.Models.Base.PaginatedList<IEventLogTreeNode>(page.Items, page.TotalCount, page.PageNumber, page.PageSize);
            }
            catch (Exception e)
            {
                Logger.LogError(e, e.Message);
                throw HandleException(e);
            }
        }

        /// <summary>
        /// Создать имя файла журнала событий.
        /// </summary>
        private string CreateExportFileName()
        {
            // Uses the local date, so exports made on the same day share one base name and are
            // told apart by GetExportFilePath.
            return $"{ExportFileName}-{DateTime.Now:yyyy-MM-dd}";
        }

        /// <summary>
        /// Получить путь сохраненных файлов журнала событий.
        /// </summary>
        private string GetExportDataPath()
        {
            // Export files live in DataPath/ExportData/<session display name>, so each session
            // definition has its own folder; the folder is created on first use.
            var eventLogPath = Welletec.Polynom.Common.Environment.DataPath;
            var pm = Session.SessionDefinition.DisplayName;
            var path = Path.Combine(eventLogPath, "ExportData", pm);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        /// <summary>
        /// Получить путь файла журнала событий.
        /// </summary>
        private string GetExportFilePath()
        {
            var path = GetExportDataPath();
            var fileName = Path.Combine(path, CreateExportFileName());
            // Picks the first free name: "<base>.xml", then "<base>-1.xml", "<base>-2.xml" and so
            // on. The name is only checked here, not reserved, until the export job writes the
            // file.
            var number = 0;
            var fileNameNumber = fileName + ".xml";
            while (File.Exists(fileNameNumber))
            {
                number++;
                fileNameNumber = $"{fileName}-{number}.xml";
            }

            return fileNameNumber;
        }

        /// <summary>
        /// Уведомить об изменении состояния задачи.
        /// </summary>
        private void ClearProgressChanged(object? sender, ProgressInfo progressInfo)
        {
            // Only the Complete step matters: the job field is cleared so a new clear can start,
            // and the cached tree is dropped so the next EnsureEventLogTreeAsync call builds it
            // again from the cleared log.
            if (progressInfo.Step == ProgressStep.Complete)
            {
                _clearJob = default;
                _eventLogTree = default;
                if (sender is IJob job)
                {
                    // Unsubscribing stops a finished job from keeping this repository subscribed.
                    job.ProgressChanged -= ClearProgressChanged;
                }
            }
        }

        public async Task Clear(int days = default, CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                // While a clear is already running, the call waits for it instead of starting a
                // second one, and days from this call is not used.
                if (_clearJob != null)
                {
                    _clearJob.Wait(cancellationToken);
                    return;
                }

                // The handler is attached before StartJob so a Complete step reported during start
                // is not missed.
                var cj = new EventLogClearJob(Session, days);
                cj.ProgressChanged += ClearProgressChanged;
                _clearJob = WorkerService.StartJob(cj);
                // Null-conditional because StartJob's result is treated as possibly null; the call
                // returns when the job finishes or the token is cancelled.
                _clearJob?.Wait(cancellationToken);
            }, cancellationToken);
        }

        /// <summary>
        /// Уведомить об изменении состояния задачи.
        /// </summary>
        private void ExportProgressChanged(object? sender, ProgressInfo progressInfo)
        {
            // On Complete the export slot is freed, so the next Export starts a new job instead of
            // waiting on this one.
            if (progressInfo.Step == ProgressStep.Complete)
            {
                _exportJob = default;
                if (sender is IJob job)
                {
                    job.ProgressChanged -= ExportProgressChanged;
                }
            }
        }

        /// <summary>
        /// Отменить выполняемый экспорт журнала событий; без него ничего не делает.
        /// </summary>
        public async Task CancelExport()
        {
            await Run(() => _exportJob?.Cancel());
        }

        /// <summary>
        /// Waits for the running export if there is one; with none it returns at once.
        /// </summary>
        public async Task ExportWait(CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                _exportJob?.Wait(cancellationToken);
            }, cancellationToken);
        }

        public async Task Export(string filterString,
            ulong? from,
            ulong? to,
            TreeFilterOptions filterOptions = TreeFilterOptions.Default,
            bool all = false,
            CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                // A running export is awaited instead of starting another, and this call's filter
                // arguments are not used.
                if (_exportJob != null)
                {
                    _exportJob.Wait(cancellationToken);
                    return;
                }

                // Builds a separate tree for the export, so the cached browsing tree and its
                // filter are not changed.
                var tree = Session.Objects.CreateEventLogTree();
                // The filter is skipped only when all is true, the text is non-empty and from is
                // null; e.g. all = true with text "x" and no from exports the unfiltered tree.
                // Unlike EnsureEventLogTreeAsync, 0 dates are converted as Unix time 0, not to
                // DateTime.MinValue or now.
                if (!all || string.IsNullOrEmpty(filterString) || from != default)
                {
                    DateTime? df = default;
                    if (from != default)
                    {
                        df = from.Value.UnixTimeStampToDateTime();
                    }

                    DateTime? dt = default;
                    if (to != default)
                    {
                        dt = to.Value.UnixTimeStampToDateTime();
                    }

                    tree.Filter(filterString, df, dt);
                }

                var filePath = GetExportFilePath();
                // The file path is chosen before the job starts, and the progress handler is
                // attached before StartJob, as in Clear.
                var ej = new EventLogExportJob(Session, tree, filePath);
                ej.ProgressChanged += ExportProgressChanged;
                _exportJob = WorkerService.StartJob(ej);
                _exportJob?.Wait(cancellationToken);
            }, cancellationToken);
            // After the job wait returns, a further half-second delay passes before the call
            // completes; it is cancelled with the same token.
            await Task.Delay(TimeSpan.FromMilliseconds(500), cancellationToken);
        }

        public async Task<EventLogExportItem[]> GetExportItems(CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                // Lists every file in the session's export folder and creates the folder if it is
                // missing, so an empty folder gives an empty array.
                var files = Directory.GetFiles(GetExportDataPath());
                var list = new List<EventLogExportItem>();
                foreach (var file in files)
                {
                    // Size is in mebibytes rounded to four places; e.g. 1,572,864 bytes gives 1.5.
                    var size = Math.Round(new FileInfo(file).Length / 1024.0 / 1024.0, 4);
                    var info = new EventLogExportItem
                    {
                        Name = Path.GetFileName(file),
                        Size = size
                    };
                    list.Add(info);
                }

                // Sorting by name keeps the numbered files of one day next to their base file.
                return list.OrderBy(i => i.Name).ToArray();
            }, cancellationToken);
        }

        public async Task DeleteExportItem(string name, CancellationToken cancellationToken = default)
        {
            // An empty or null name returns before the folder is resolved or created.
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            await Run(() =>
            {
                // Names that resolve outside the export folder, or to the folder itself, give null
                // and nothing is deleted; a missing file is also ignored.
                var filePath = ResolveExportFilePath(GetExportDataPath(), name);
                if (filePath != null && File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }, cancellationToken);
        }

        public async Task<string> GetExportFile(string name, CancellationToken cancellationToken)
        {
            return await Run(()=>
            {
                // Returns the full path for an existing file inside the export folder, or an empty
                // string when the name does not resolve there or the file is gone.
                var filePath = ResolveExportFilePath(GetExportDataPath(), name);
                if (filePath == null || !File.Exists(filePath))
                {
                    return string.Empty;
                }

                return filePath;
            }, cancellationToken);
        }

        /// <summary>
        /// Получить полный путь файла внутри папки экспорта или null, если путь выходит за её пределы.
        /// </summary>
        private static string? ResolveExportFilePath(string basePath, string name)
        {
            // Both paths are made absolute so "." and ".." segments in name are resolved before
            // comparing; e.g. "a.xml" stays under the folder, while "../a.xml" does not start with
            // the prefix and gives null.
            var baseFull = Path.GetFullPath(basePath);
            var filePath = Path.GetFullPath(Path.Combine(baseFull, name));
            // The trailing separator makes a sibling folder whose name starts with the same text
            // fail the prefix test; the length check rejects a name that resolves to the folder
            // itself.
            var prefix = Path.EndsInDirectorySeparator(baseFull) ? baseFull : baseFull + Path.DirectorySeparatorChar;
            return filePath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && filePath.Length > prefix.Length
                ? filePath
                : null;
        }
        #endregion
    }
}
#nullable disable
