/*
 * Builds repository descriptions from database rows. GetRepos takes the rows returned by
 * GetAllRepository and parses the JSON in column 4 into a WinRepo through Parse. It then fills Id
 * and Name from columns 0 and 1. Rows whose JSON does not parse are skipped, and are logged when a
 * logger is given. Id and Name are excluded from JSON, so only the row values set them, while the
 * folder data comes only from the JSON.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.PGSQL
{
    /// <summary>
    /// Репозиторий из БД
    /// </summary>
    public class WinRepo
    {
        [JsonIgnore]
        public int Id { get; set; }
        [JsonIgnore]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Starts as an empty folder, so JSON without this property still yields a non-null
        /// RepoFolder.
        /// </summary>
        public RepoMountedFolder RepoFolder { get; set; } = new RepoMountedFolder();

    }

    public class RepoMountedFolder
    {
        public string Path { get; set; } = "";
        public string MountPath { get; set; } = "";
        public string MountUser { get; set; } = "";
        public string MountEnctyptedPassword { get; set; } = "";
        public string Info { get; set; } = "";
    }

    public static class RepoGetter
    {
        /// <summary>
        /// Преобразует из БД в структуры, проверка конвертаций
        /// </summary>
        /// <param name="pgEngine"></param>
        /// <returns></returns>
        public static List<WinRepo> GetRepos(PGSQLEngine pgEngine, ILogger? logger)
        {
            List<WinRepo> result = [];

            List<object[]>? get_repo = pgEngine.GetAllRepository();
            // A null or empty row list gives an empty result, never null.
            if (get_repo != null && get_repo.Count() > 0)
            {
                foreach (var repo in get_repo)
                {
                    string txt = CommonFunc.DBString(repo[4], "");
                    int r_id = 0;
                    string r_id_name = "";
                    // Any failure reading the id or name is swallowed. The row is still kept with
                    // the values assigned so far, which are 0 and empty by default.
                    try
                    {
                        r_id = CommonFunc.DBInt(repo[0], 0);
                        r_id_name = CommonFunc.DBString(repo[1], "");
                    }
                    catch { }

                    var w_repo = RepoGetter.Parse(txt, logger);
                    if (w_repo != null)
                    {
                        w_repo.Id = r_id;
                        w_repo.Name = r_id_name;
                        result.Add(w_repo);
                    }
                    else
                        if (logger != null)
                        CommonData.LogError(logger, $"RepoGetter.GetRepos error: no find WinRepo (id {r_id} name {r_id_name}) parameters {txt}");
                }
            }
            return result;
        }

        /// <summary>
        /// Преобразует строку Json в объект WinRepo
        /// </summary>
        /// <param name="parameters">Json-строка</param>
        /// <returns>Объект WinRepo или null при ошибке</returns>
        public static WinRepo? Parse(string parameters, ILogger? logger)
        {
            try
            {
                // Malformed JSON throws and ends in the catch, which logs the raw text. The JSON
                // literal null returns null without throwing, and GetRepos treats both cases the
                // same.
                WinRepo? w_repo = System.Text.Json.JsonSerializer.Deserialize<WinRepo>(parameters,
                                                                                       CommonSerializeOptions.Get());
                return w_repo;
            }
            catch (Exception ex)
            {
                if (logger != null)
                    CommonData.LogError(logger, "RepoGetter.Parse error " + ex.Message + ". parameters " + parameters);
                return null;
            }
        }
    }
}
