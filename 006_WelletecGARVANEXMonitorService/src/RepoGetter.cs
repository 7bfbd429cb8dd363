/*
 * Builds WinRepo objects from repository records in the database. Column 2 holds JSON that is
 * parsed into a WinRepo. Columns 0 and 1 supply Id and Name, which are excluded from JSON and so
 * must be set after parsing. Records whose JSON cannot be parsed are logged and left out, so the
 * list can be shorter than the record set. A null or empty record set gives an empty list.
 */
using System.Text.Json;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.PGSQL;

namespace Welletec.GARVANEX.MonitorService;

/// <summary>
/// Считывает данные ФР из базы.
/// </summary>
public static class RepoGetter
{
    /// <summary>
    /// Возвращает все ФР.
    /// </summary>
    /// <param name="pgEngine">Объект, осуществляющий доступ к БД.</param>
    /// <param name="logger">Объект логгирования.</param>
    /// <returns>Список ФР.</returns>
    public static List<WinRepo> GetRepos(MonitorPGSQLEngine pgEngine, Microsoft.Extensions.Logging.ILogger? logger)
    {
        var result = new List<WinRepo>();
        var repos = pgEngine.GetAllRepository();
        if (repos != null && repos.Count() > 0)
            foreach (var repoRecord in repos)
            {
                var parameters = repoRecord[2].DBString("");
                var id = 0;
                var name = "";
                // A failure reading id or name is swallowed and leaves 0 and "". The record is
                // still added if its JSON parses.
                try
                {
                    id = repoRecord[0].DBInt();
                    name = repoRecord[1].DBString();
                }
                catch
                {
                }

                // A null result covers both a parse exception and a JSON body of literal null,
                // which deserializes to null without throwing.
                var res = Parse(parameters, logger);
                if (res != null)
                {
                    res.Id = id;
                    res.Name = name;
                    result.Add(res);
                }
                else
                {
                    logger?.LogError($"RepoGetter.GetRepos error: no find WinRepo (id {id} name {name}) parameters {parameters}");
                }
            }

        return result;
    }

    /// <summary>
    /// Возвращает ФР, разобранное из строки в формате JSON.
    /// </summary>
    /// <param name="parameters">Исходная строка.</param>
    /// <param name="logger">Объект логгирования.</param>
    /// <returns>ФР.</returns>
    public static WinRepo? Parse(string parameters, Microsoft.Extensions.Logging.ILogger? logger)
    {
        // Any exception, such as malformed or empty JSON, is logged together with the raw text,
        // and null is returned.
        try
        {
            return JsonSerializer.Deserialize<WinRepo>(parameters, CommonSerializeOptions.Get());
        }
        catch (Exception ex)
        {
            logger?.LogError($"RepoGetter.Parse error {ex.Message}. parameters {parameters}");
            return null;
        }
    }
}
