/*
 * Serves an admin HTTP API over the actions log held in the repository. It reads entries a page at
 * a time, optionally with user details, counts and deletes entries by filter, and exports matching
 * entries to a JSON file returned as a download. Each endpoint maps incoming DTOs to repository
 * filter entities and maps results back to DTOs. Before deleting, it checks the latest successful
 * synchronizable entry against the "LastChangeTimestamp" metadata value, so removing rows does not
 * lose the most recent change time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Extensions;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Server.Logging;
using Welletec.Common.Web.Swagger;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Common.Web.Server
{
    /// <summary>
    /// Контроллер журнала действий
    /// </summary>
    [Route("api/logs/actions")]
    [ApiController]
    [Authorize(Roles = "User")]
    [UserSession]
    [SwaggerTag("Actions logs")]
    internal class ActionsLogController : ControllerBase
    {
        /// <summary>
        /// Injected repository; every endpoint reads and writes through it.
        /// </summary>
        private readonly IRepository _Repository;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="repository">Репозиторий</param>
        public ActionsLogController(IRepository repository)
        {
            _Repository = repository;
        }

        /// <summary>
        /// Получить записи журнала действий
        /// </summary>
        /// <param name="request">Запрос на получение записей журнала действий</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns></returns>
        [HttpPost("get-multiple")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [Authorize(Roles = "Admin")]
        public async Task<ActionResult<List<ActionsLogEntryDto>>> GetEntries([FromBody] ActionsLogRequestDto request, CancellationToken cancellationToken)
        {
            // When Count and Page are omitted, 25 entries of page 0 are requested.
            var countPerPage = request.Count ?? 25;
            var page = request.Page ?? 0;
            // A null Filter selects the unfiltered read; the same paging values apply either way.
            var getEntriesTask = request.Filter != null
                ? _Repository.ActionsLog.ReadAllByFilterAsync(request.Filter.ToEntity(), countPerPage, page, cancellationToken)
                : _Repository.ActionsLog.ReadAllAsync(countPerPage, page, cancellationToken);
            var entries = await getEntriesTask;
            var result = entries.ToDtoList();
            // Only an explicit true loads users; null and false both return the entries as read.
            if (request.WithUsers != true)
            {
                return Ok(result);
            }
            // Only users that were found are cached, so each such user is read once. An id with no
            // stored user is looked up again for each of its entries, and those entries keep User
            // unset.
            var usersCache = new Dictionary<Guid, UserDto?>();
            foreach (var entry in result.Where(item => item.UserId != null))
            {
                if (usersCache.TryGetValue(entry.UserId!.Value, out var user))
                {
                    entry.User = user;
                    continue;
                }
                var entity = await _Repository.Users.ReadAsync(entry.UserId!.Value, cancellationToken);
                if (entity == null)
                {
                    continue;
                }
                usersCache.Add(entity.Id, entity.ToDto());
                entry.User = entity.ToDto();
            }
            return Ok(result);
        }

        /// <summary>
        /// Получить количество действий по фильтру
        /// </summary>
        /// <param name="filter">Фильтр</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        [HttpPost("get-multiple-count")]
        [Consumes("application/json")]
        [Produces("text/plain")]
        [ProducesResponseType(200)]
        [Authorize(Roles = "Admin")]
        public async Task<ActionResult<long>> CountActions([FromBody] ActionsLogFilterDto filter, CancellationToken cancellationToken)
        {
            // Uses the same filter mapping as delete-multiple, so the count matches the rows such
            // a delete would target.
            var count = await _Repository.ActionsLog.ReadCountByFilterAsync(filter.ToEntity(), cancellationToken);
            return Ok(count);
        }

        /// <summary>
        /// Удалить записи из журнала действий
        /// </summary>
        /// <param name="filter">Фильтр</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        [HttpPost("delete-multiple")]
        [Consumes("application/json")]
        [ProducesResponseType(204)]
        [Authorize(Roles = "Admin")]
        [Action(ActionType.DeleteFromActionsLog)]
        public async Task<ActionResult> DeleteActions([FromBody] ActionsLogFilterDto filter, CancellationToken cancellationToken)
        {
            // Получаем последнюю запись о синхронизируемых изменениях
            var getLogEntriesFilter = new Repositories.DataModels.ActionsLogFilter
            {
                Actions = Globals.SynchronizableActions.ToList(),
                Result = true,
            };
            // Finds the newest successful entry among the synchronizable actions and reads the
            // stored last-change time, kept as a string.
            var logEntry = await _Repository.ActionsLog.ReadLastByFilterAsync(getLogEntriesFilter, cancellationToken);
            var lastChangedTimestampString = await _Repository.Metadata.ReadAsync("LastChangeTimestamp", cancellationToken);
            // True only when that entry lies strictly inside the deletion range, with a missing
            // bound treated as open. For an entry at 500, From 100 with no To matches, but To 500
            // does not.
            if (logEntry != null
                && ((filter.FromTimestamp == null || filter.FromTimestamp < logEntry.Timestamp) && (filter.ToTimestamp == null || logEntry.Timestamp < filter.ToTimestamp)))
            {
                // Записи, которые будут удалены, превышают последние синхронизируемые изменения
                // Для сохранения синхронизации вычисляем время последнего изменения, записанное в локальных таблицах
                var lastChangeTimestampParsed = long.TryParse(lastChangedTimestampString, NumberStyles.Integer, CultureInfo.InvariantCulture, out var ts);
                // Keeps the larger timestamp, or overwrites when the stored value is missing or
                // not an integer. If "400" is stored and the entry is at 500, it becomes "500"; if
                // "600" is stored, it stays.
                if (!lastChangeTimestampParsed || logEntry.Timestamp > ts)
                {
                    await _Repository.Metadata.CreateOrUpdateAsync("LastChangeTimestamp", logEntry.Timestamp.ToString(CultureInfo.InvariantCulture), cancellationToken);
                }
            }
            // Runs after the metadata update, so the timestamp is saved before the entry that
            // carries it is deleted.
            await _Repository.ActionsLog.DeleteByFilterAsync(filter.ToEntity(), cancellationToken);
            return NoContent();
        }

        /// <summary>
        /// Экспортировать записи журнала действий в архив
        /// </summary>
        /// <param name="filter">Фильтр</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns></returns>
        [HttpPost("export")]
        [Consumes("application/json")]
        [Produces("application/octet-stream")]
        [ProducesResponseType(200)]
        [Authorize(Roles = "Admin")]
        [Action(ActionType.ExportActionsLog)]
        public async Task<PhysicalFileResult> ExportAll([FromBody] ActionsLogFilterDto filter, CancellationToken cancellationToken)
        {
            // The file name is precise only to the second, so two exports in the same second
            // target the same path.
            var timestamp = DateTime.UtcNow;
            var fileName = timestamp.ToString("dd-MM-yy_HH-mm-ss") + ".json";
            var directory = Path.Combine(Globals.ProductDataDirectory.FullName, "archives", "actions-logs");
            // The writer below needs the folder to exist before it can create the file.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            var filePath = Path.Combine(directory, fileName);
            // The writer is disposed when the method returns, which is before the framework sends
            // the file.
            await using var writer = new ActionsLogFileWriter(filePath);
            if (filter == null)
            {
                // Entries are streamed one at a time into the writer rather than loaded as a
                // single list.
                await _Repository.ActionsLog.ReadAllIterableAsync(cancellationToken).ForEachAsync(writer.Write, cancellationToken);
            }
            else
            {
                await _Repository.ActionsLog.ReadAllIterableByFilterAsync(filter.ToEntity(), cancellationToken).ForEachAsync(writer.Write, cancellationToken);
            }
            // Sends the file from disk; the file stays in the archive folder after the download.
            return PhysicalFile(filePath, "application/octet-stream", fileName);
        }
    }
}
