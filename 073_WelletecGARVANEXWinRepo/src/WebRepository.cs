/*
 * Keeps a read-only package repository whose contents come from an HTTP web service. Each
 * sub-repository's item list is fetched as JSON, and the items are sorted into per-type sets.
 * Patches and scripts are then linked under the installers they belong to, and filtered views of
 * those sets are served to callers. Connect, GetData and Update (via GetData) all lead into
 * GetAllPackages, and Connect and GetData take readSemaphore so that only one of them runs at a
 * time. The checkup timer refreshes the enabled flag and re-reads once GetDataMinInterval has
 * passed. Single files are fetched separately through GetFileStream, and GetScriptText turns one
 * of them into text through a temporary file.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoSettings;
using Microsoft.Extensions.Logging;
using System.Net.Http.Json;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;


// <summary>
// Репозиторий, данные которого предоставляются через Welletec.GARVANEX.WebService
// </summary>
namespace Welletec.GARVANEX.WinRepo
{
    /// <summary>
    /// Repository backed by the web service; it never allows writes, and its item sets are rebuilt
    /// from scratch on every read.
    /// </summary>
    public class WebRepository : WindowsRepo
    {
        public string FullName => Settings.FullName;


        /// <summary>
        /// The set instance belongs to Settings and is filled by Settings.GetAllRepositories; this
        /// class only reads it.
        /// </summary>
        public HashSet<SubRepo> SubRepos { get { return (this.Settings.SubRepos); } }
        public string ConnectionString { get; set; } = "";

        public override PackageFileType PackageFileType { get; } = (PackageFileType)SrcFileType.PostgreSqlWeb;

        /// <summary>
        /// Only ViewAll is consulted in this class: when true, SortStorageItems attaches every
        /// patch under its MSI whatever the two archive flags are.
        /// </summary>
        public bool ViewAll { get; set; }
        public bool ViewActive { get; set; }
        public bool ViewArchive { get; set; }


        /// <summary>
        /// Per-type item sets. Clear empties them at the start of a read, AddItem fills them, and
        /// SortStorageItems swaps most of them for newly built, ordered sets. AddItem never adds to
        /// regItems, and otherItems is never sorted.
        /// </summary>
        HashSet<StorageItem> msiItems { get; set; }
        HashSet<StorageItem> garvanexItems { get; set; }
        HashSet<StorageItem> mspItems { get; set; }
        HashSet<StorageItem> scriptItems { get; set; }
        public HashSet<StorageItem> exeItems { get; set; }
        HashSet<StorageItem> regItems { get; set; }
        HashSet<StorageItem> otherItems { get; set; }

        /// <summary>
        /// Fallback value for GetScripts when filtering a parent's children yields null.
        /// </summary>
        private HashSet<StorageItem> EmptyRet = new HashSet<StorageItem>();

        public WebRepository(RepositorySettings settings, ILoggerFactory loggerFactory) : base(settings)
        {

            // The logger category is WinRepository, not this class, so log lines appear under that
            // name.
            logger = loggerFactory?.CreateLogger<WinRepository>();

            // OnEnabledChanged is hooked up only when the settings are the web-service type; other
            // settings get no automatic read when Enabled flips.
            if (settings is WinRepositoryWebServiceSettings s)
            {

                RepoEnabledChangedNotify += (sender, eArgs) => OnEnabledChanged(sender, eArgs!);
            }

            msiItems = new HashSet<StorageItem>();
            mspItems = new HashSet<StorageItem>();
            garvanexItems = new HashSet<StorageItem>();
            scriptItems = new HashSet<StorageItem>();
            exeItems = new HashSet<StorageItem>();
            regItems = new HashSet<StorageItem>();
            // The sets are created before any read so that Clear, the query methods and the count
            // checks never meet a null set.
            otherItems = new HashSet<StorageItem>();

            // Когда настройки репо заменяются, делаем чтение заново (иначе вызовут таймаут)
            Settings.RepoKeyNotify += (sender, eArgs) => RaiseOverwriteSettingsRequiredNotify(sender, eArgs);
        }

        public WinRepositoryWebServiceSettings Settings
        {
            get
            {
                // Yields null when the base settings object is of another type; the constructor
                // and most methods dereference it without checking.
                return settings as WinRepositoryWebServiceSettings;
            }
        }

        /// <summary>
        /// Получение признака Enabled (признака необходимости использовать репо)
        /// </summary>
        /// <param name="requestSource">может определять сервис или пользователь (используется только для записи в лог)</param>
        /// <param name="force">true - признак необходимости запроса данных из мест сохранения без использования кэша, false - иначе</param>
        /// <param name="ct">CancellationToken</param>
        /// <returns>true - необходимо использовать репо, false - иначе, null - нет настроек, не определено (как false)</returns>
        public override async Task<bool?> GetEnabled(string requestSource, bool force = false, CancellationToken ct = default)
        {
            // Settings are queried only when the repo is not yet known to be enabled or a refresh
            // is forced. Once enabled, unforced calls return the cached flag without any request.
            if (!Enabled.GetValueOrDefault() || force)
            {
                // The awaited call's return value is discarded; the method reads Enabled again
                // afterwards.
                await Settings.GetEnabled(requestSource, force, ct);

                // Clearing DataIsProvided on disable makes Connect and ContainsAnyData read the
                // packages again once the repo comes back.
                if (!Enabled.GetValueOrDefault()) DataIsProvided = false;
            }

            return Enabled;
        }

        public override async Task<bool?> GetWriteEnabled()
        {
            // A zero delay only gives the async method an await. The result is a constant false,
            // so this repository is always read-only.
            await Task.Delay(0);
            return false;

        }

        /// <summary>
        /// Работа по таймеру репо: переопределяет метод базового класса
        /// </summary>
        public override async void OnCheckupTimer()
        {
            // Every tick forces a fresh enabled check, so a repo switched off in settings is
            // noticed within one timer period.
            await GetEnabled("WinRepo.OnCheckupTimer", force: true);

            // Minutes since the last completed read are compared with GetDataMinInterval. With an
            // interval of 15, a tick 14 minutes after the last read does nothing and a tick at 15
            // minutes re-reads.
            if (DateTime.Now.Subtract(LastGetDataTime).TotalMinutes >= GetDataMinInterval)
            {
                // Unforced, so Update reuses the enabled flag refreshed just above and keeps the
                // cached sub-repo list.
                await Update(force: false);
            }

            // Raised on every tick, whether or not a re-read happened.
            RaiseCheckupTimerNotify(this, EventArgs.Empty);
        }


        public override string Path
        {
            get
            {
                return Settings.Path;
            }
        }

        /// <summary>
        /// Замена настроек репо (с перечиткой репо)
        /// </summary>
        /// <param name="settings">dbo.Repositories</param>
        /// <param name="source">источник операции (лог-файл в таблице dbo.Logs)</param>
        /// <param name="force">обновить без учета timeout</param>
        public override async Task UpdateSettings(RepositorySettings settings, string source, bool force = true)
        {

            // Settings of any other type are silently ignored: nothing is stored and no reconnect
            // happens.
            if (settings is WinRepositoryWebServiceSettings s)
            {

                Console.WriteLine($"UpdateSettings {Name} {source} {(force ? "!force" : "")}");

                // The base handling runs before Connect, and force is not passed to it; force only
                // reaches Connect.
                await base.UpdateSettings(s, source);

                // Since force defaults to true, an ordinary settings replacement re-reads all
                // packages and the sub-repo list when the repo is enabled.
                await Connect("WinServiceRepo.UpdateSettings", force);


                RaiseUpdateNotify(this, EventArgs.Empty);
            }

        }

        /// <summary>
        /// Обновление данных репо (через тайм-аут CheckupTimer)
        /// </summary>
        /// <param name="force">признак необходимости запроса данных из мест сохранения без использования кэша</param>
        /// <param name="subRepoId">id субрепо (если требуется выполнить запрос для конкретной ветки)</param>
        /// <param name="ct">токен отмены запроса</param>
        public override async Task Update(bool force = false, int subRepoId = 0, CancellationToken ct = default)
        {

            // Every exception, cancellation included, is swallowed here, so callers never learn
            // that an update failed.
            try
            {
                // Same guard as GetEnabled: an already-enabled repo skips the settings query
                // unless forced.
                if (!Enabled.GetValueOrDefault() || force)
                {
                    await GetEnabled("WinRepo.Update", force, ct);

                    if (Enabled.GetValueOrDefault())
                    {
                        // The write flag's result is not used; for this repository it is always
                        // false.
                        await GetWriteEnabled();
                    }
                }

                // Cancellation is checked once more before the read, which is the longest step.
                ct.ThrowIfCancellationRequested();

                if (Enabled.GetValueOrDefault())
                {
                    // GetData waits on readSemaphore, so an update that overlaps a Connect runs
                    // after it instead of alongside it.
                    await GetData("WinRepo.Update", force, ct);

                    AutoTaskChecked = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Получение данных из репо
        /// </summary>
        /// <param name="requestSource">источник запроса (журналирование)</param>
        /// <param name="force">обновить данные в репозитории</param>
        /// <param name="ct">токен отмены запроса</param>
        public override async Task GetData(string requestSource, bool force = false, CancellationToken ct = default)
        {
            // The wait is not given the token, so a caller blocked behind another read cannot
            // cancel while waiting.
            await readSemaphore.WaitAsync();
            try
            {

                // Both Use and Enabled must hold; otherwise the sets and DataIsProvided stay as
                // they were.
                if (Use)
                {

                    if (Enabled.GetValueOrDefault())
                    {
                        Console.WriteLine("===============================>> БУДЕТ ВЫПОЛНЕНО ЧТЕНИЕ РЕПОЗИТОРИЯ " + Name);

                        // Here force only decides whether the sub-repo list is fetched again; the
                        // package lists are always fetched anew.
                        await GetAllPackages(force, ct);
                    }
                }
            }
            finally
            {

                readSemaphore.Release();
            }
        }

        /// <summary>
        /// Установление (или принудительное обновление) связи с репо
        /// </summary>
        public override async Task Connect(string source, bool force = false, CancellationToken ct = default)
        {
            // Shares readSemaphore with GetData, so a connect and a read never run at the same
            // time; the finally below releases it on every path, including the early return.
            await readSemaphore.WaitAsync();
            try
            {


                ResetError();

                // The enabled check runs before the URL test, so the flag is refreshed even when
                // there is nothing to connect to.
                await GetEnabled("Connect << " + source, force);

                // A blank URL or an unused repo ends the call without touching the existing data.
                if (string.IsNullOrWhiteSpace(Settings.URL) || !Use)
                {
                    return;
                }

                // Reads when there is no data yet or a refresh is forced. An enabled repo that
                // already holds data is left as is.
                if (Enabled.GetValueOrDefault() && (!DataIsProvided || force))
                {
                    await GetAllPackages(force, ct);
                }

            }
            finally
            {
                readSemaphore.Release();
            }
        }

        private void Clear()
        {
            // The sets are emptied in place, so a set handed out earlier by MsiItems with an empty
            // filter is emptied as well, as long as sorting has not swapped the field since.
            msiItems.Clear();
            mspItems.Clear();
            garvanexItems.Clear();
            scriptItems.Clear();
            exeItems.Clear();
            regItems.Clear();
            otherItems.Clear();
        }

        /// <summary>
        /// Получение текста скрипта из репозитория
        /// </summary>
        /// <param name="path">path - стандартизированный путь файла вида root\subpath, root-виртуальное имя {NodeName}, subpath - путь в репозитории (также стандартизированный)</param>
        /// <param name="username"></param>
        /// <returns></returns>
        public override async Task<(bool, string, string)> GetScriptText(string path, string username, int subRepoId = 0)
        {
            CommonData.LogWarning($"Запрошен файл скрипта {path}");

            // Only the last segment of path is kept, so the temporary copy takes the file's own
            // name inside the download folder.
            string filename = System.IO.Path.GetFileName(path);

            (bool success, Stream? stream, string message) result = await GetFileStream(path, subRepoId);

            // Success alone is not enough; a null stream falls through to the generic load-error
            // return at the end.
            if (result.success && result.stream is not null)
            {
                // получаем временную папку
                (bool success, string tempFolder) t = await CommonFunc.GetTempFolder(new string[] { CommonData.TempPath, "download" }, username);
                if (t.success)
                {
                    CommonData.LogWarning($"Успешно получены данные файла {path} из WEB-службы репозитория ЦОК.");
                    try
                    {
                        string newScriptFileName = System.IO.Path.Combine(t.tempFolder, filename);

                        (bool success, string message) saveResult = CommonFunc.SaveFileStreamTo(result.stream, newScriptFileName);

                        if (saveResult.success)
                        {
                            CommonData.LogWarning($"Успешно сохранен полученный из WEB-службы репозитория ЦОК файл {newScriptFileName}.");

                            // The whole saved file is read back as text. On success the tuple is
                            // (true, text, empty message), and on failure (false, empty text,
                            // message).
                            string scriptText = File.ReadAllText(newScriptFileName);

                            return (true, scriptText, "");
                        }
                        else
                        {
                            CommonData.LogError($"Ошибка промежуточного сохранения файла {newScriptFileName}: {saveResult.message}");
                            return (false, "", $"Ошибка промежуточного сохранения файла {newScriptFileName}: {saveResult.message}");
                        }
                    }
                    catch (Exception e)
                    {
                        CommonData.LogError($"Ошибка загрузки файла {path}: {e.Message}");
                        return (false, "", $"Ошибка загрузки файла {path}: {e.Message}");
                    }
                    finally
                    {
                        // The stream is closed only on this branch, after the text has been read
                        // or the error recorded; the method owns the stream it got from
                        // GetFileStream.
                        result.stream.Close();
                        result.stream.Dispose();
                    }
                }
                else
                {
                    CommonData.LogError($"Ошибка при создании временной папки для загрузки файла");
                    return (false, "", $"Ошибка при создании временной папки для загрузки файла");
                }
            }
            // Reached when the fetch failed or returned no stream; the service's message is passed
            // on to the caller.
            CommonData.LogError($"Ошибка при загрузке файла {path}: {result.message}");
            return (false, "", $"Ошибка при загрузке файла {path}: {result.message}");
        }

        /// <summary>
        /// A new handler and client are created for each call, with a 120-second timeout. On
        /// success the open response stream is handed to the caller, who must close it.
        /// </summary>
        public override async Task<(bool, Stream?, string)> GetFileStream(string path, int subRepoId = 0)
        {
            var handler = new HttpClientHandler();


            try
            {
                // Создаем объект HttpClient
                using (HttpClient Http = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(120) })
                {
                    string localUrl = Settings.URL.EndsWith("/") ? Settings.URL : Settings.URL + "/";

                    try
                    {
                        // The whole path is percent-encoded as one query value, so backslashes and
                        // spaces survive: "a b\c.vbs" becomes "a%20b%5Cc.vbs".
                        string escapedPath = Uri.EscapeDataString(path);

                        // Отправляем запрос
                        var request = $"{localUrl}apiGetSingleFile?repoId={subRepoId}&path={escapedPath}&isPackage=false";
                        // subRepoId defaults to 0 and is sent as is; isPackage=false marks the
                        // request as a single file.
                        HttpResponseMessage response = await Http.GetAsync(request);

                        // Проверяем успешность запроса
                        if (response.IsSuccessStatusCode)
                        {
                            // The stream is returned without reading it, so the caller consumes
                            // the response body.
                            var stream = await response.Content.ReadAsStreamAsync();

                            return (true, stream, string.Empty);
                        }

                        var errMsg = await response.Content.ReadAsStringAsync();

                        errMsg += response.ReasonPhrase ?? " " + errMsg;

                        CommonData.LogError($"Ошибка чтения файла {path} из WEB-службы репозитория: {errMsg}.\nЗапрос, вызвавший ошибку: {request}");
                        return (false, null, $"Ошибка чтения файла {path} из WEB-службы репозитория: {errMsg}");
                    }
                    catch (Exception e)
                    {
                        // Network errors and HttpClient timeouts end up here and become a failed
                        // result rather than an exception.
                        CommonData.LogError($"Ошибка чтения файла {path}: {e.Message}");
                        return (false, null, $"Ошибка чтения файла {path}: {e.Message}");
                    }
                }
            }
            catch (Exception e)
            {
                // Catches failures raised before the request is sent, such as a missing URL.
                CommonData.LogError($"Ошибка чтения файла {path}: {e.Message}");
                return (false, null, $"Ошибка чтения файла {path}: {e.Message}");
            }
        }






        public async Task GetAllRepositories(bool force = false, CancellationToken ct = default)
        {
            // The sub-repo list is fetched only when forced or still empty, so unforced reads
            // reuse the list already held by Settings.
            if (force || SubRepos.Count() == 0)
            {
                await Settings.GetAllRepositories(ct);
            }
        }


        public async Task GetAllPackages(bool force, CancellationToken ct = default)
        {
            // Start notification, error reset and clearing all happen before the try, so even a
            // read that ends at once leaves empty sets behind.
            RaiseReadStartNotify(this, EventArgs.Empty);
            ResetError();
            Clear();

            try
            {

                if (Use)
                {
                    ct.ThrowIfCancellationRequested();

                    await GetAllRepositories(force); // так как для kmp не собираем инфо о subrepo

                    ct.ThrowIfCancellationRequested();


                    // Each sub-repository gets its own request. An error in one is stored in
                    // WinRepoErrorMessage and the loop moves on, so only the last error is kept.
                    foreach (var repo in SubRepos)
                    {
                        try
                        {
                            ct.ThrowIfCancellationRequested();

                            var handler = new HttpClientHandler();

                            using (HttpClient Http = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(120) })
                            {
                                string localUrl = Settings.URL.EndsWith("/") ? Settings.URL : Settings.URL + "/";

                                try
                                {
                                    // Отправляем запрос
                                    HttpResponseMessage response = await Http.GetAsync($"{localUrl}apiGetAllFilesInRepository?repoId={repo.Id}", ct);

                                    // Проверяем успешность запроса
                                    if (response.IsSuccessStatusCode)
                                    {
                                        ct.ThrowIfCancellationRequested();

                                        using (var stream = await response.Content.ReadAsStreamAsync())
                                        {
                                            ct.ThrowIfCancellationRequested();

                                            var json = await response.Content.ReadAsStringAsync(ct);

                                            // Property names are matched case-insensitively, so
                                            // camelCase JSON maps onto StorageItem properties.
                                            var items = JsonSerializer.Deserialize<IEnumerable<StorageItem>>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                                            // A null or empty list adds nothing, and the loop
                                            // moves on to the next sub-repository.
                                            if (items != null && items.Any())
                                            {
                                                var i = 0; // для проверки отмены через 100 итераций
                                                foreach (var item in items.ToList())
                                                {
                                                    // The counter is tested before incrementing, so the
                                                    // first check falls on the 101st item. After the
                                                    // reset the next check comes 101 items later.
                                                    if (i++ == 100) // контроль таймаута каждые 100 обработанных итераций
                                                    {
                                                        i = 0;
                                                        ct.ThrowIfCancellationRequested();
                                                    }

                                                    AddItem(item, repo);
                                                }
                                            }
                                        }
                                    }

                                }
                                catch (OperationCanceledException)
                                {
                                    // Returning here skips sorting, DataIsProvided,
                                    // LastGetDataTime and the finish notification, so the sets
                                    // stay partly filled and unsorted.
                                    Console.WriteLine($"ПРЕРВАНО чтение репозитория " + Name);
                                    return;
                                }
                                catch (Exception e)
                                {
                                    WinRepoErrorMessage = e.Message;

                                    logger?.LogError("WinServiceRepo.GetAllPackages error: " + e.Message);
                                }
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            Console.WriteLine($"ПРЕРВАНО чтение репозитория " + Name);
                            return;
                        }
                        catch (Exception e)
                        {
                            WinRepoErrorMessage = e.Message;
                            logger?.LogError("WinServiceRepo.GetAllPackages error: " + e.Message);
                        }
                        // The counts are running totals over all sub-repositories read so far,
                        // because the sets are not cleared between them.
                        Console.WriteLine($">>> Завершено чтение субрепо {repo.Name} {repo.Id} репозитория {Name} : {msiItems.Count()}msi {mspItems.Count()}msp {scriptItems.Count()}scr {exeItems.Count()}exe");
                    } // репо
                }

                // A cancellation thrown here, unlike those inside the loop, is caught by the empty
                // catch below, so the finishing steps still run on the collected items.
                ct.ThrowIfCancellationRequested();

                // Sorting must come before DefineHasPatches, because it swaps msiItems and
                // mspItems for new sets and links patches and scripts to their owners.
                SortStorageItems();

                // Runs on the thread pool without being awaited, so HasPatches may still be unset
                // when the read-finish notification is raised.
                _ = Task.Run(() => { DefineHasPatches(); });

            }
            catch { }

            // Set after any outcome that reaches this point, including a swallowed error or an
            // unused repo, so the data counts as provided even when the sets are empty.
            DataIsProvided = true;

            LastGetDataTime = DateTime.Now;

            RaiseReadFinishNotify(this, EventArgs.Empty);

            AutoTaskChecked = false;

            Console.WriteLine($"========================>> ЗАВЕРШЕНО ЧТЕНИЕ репозитория " + Name);
        }

        /// <summary>
        /// Marks only the first MSI whose ProductCode matches a patch's TargetProductCode. Other
        /// MSIs with the same code stay unmarked, and flags are never reset because each read
        /// brings fresh items.
        /// </summary>
        private void DefineHasPatches()
        {

            foreach (var msp in mspItems)
            {
                var msiForMsp = msiItems.Where(msi => msi.ProductCode == msp.TargetProductCode).FirstOrDefault();

                if (msiForMsp is not null) msiForMsp.HasPatches = true;
            }
        }

        private void AddItem(StorageItem item, SubRepo subRepo)
        {
            // Each item is stamped with this repository's and its sub-repository's identity, which
            // ContainsFile and GetScript use later to filter by sub-repository.
            item.RepoID = Id;
            item.RepoName = Name;

            item.SubRepoID = subRepo.Id;
            item.SubRepoName = subRepo.Name;
            item.SubRepoUNC = subRepo.UNC;

            switch (item.Type)
            {
                case StorageItemType.MSI:
                    msiItems.Add(item);
                    break;

                case StorageItemType.MSP:
                    mspItems.Add(item);
                    break;

                case StorageItemType.EXE:
                    exeItems.Add(item);
                    break;

                case StorageItemType.Script:
                case StorageItemType.FlexNetSManuToolVBS:
                case StorageItemType.FlexNetSManuToolVBA:
                case StorageItemType.UpdatePackagerVBS:
                case StorageItemType.UpdatePackagerVBA:
                    // Only scripts with no PackageName are kept as standalone scripts; any others
                    // are not stored by this class.
                    if (string.IsNullOrEmpty(item.PackageName))
                    {
                        scriptItems.Add(item);
                    }
                    break;

                // Registration items are dropped, so regItems stays empty after a read.
                case StorageItemType.Registration:
                    break;

                default:
                    {
                        otherItems.Add(item);
                    }
                    break;
            }
        }

        /// <summary>
        /// Определяет наличие в репозитории файлов (проверка перед установкой)
        /// </summary>
        /// <returns></returns>
        public async override Task<bool?> RepoNoEmpty()
        {
            // Returns null when the path is empty or the repo is not enabled. Otherwise it is true
            // if any set other than regItems holds an item.
            if (!Path.Empty())
            {
                if (Enabled.GetValueOrDefault())
                {
                    return msiItems.Any() || mspItems.Any() || exeItems.Any() || scriptItems.Any() || otherItems.Any();
                }

            }
            return null;
        }

        /// <summary>
        /// надо ли перегружать репозиторий
        /// </summary>
        /// <param name="shareFilePath">полный сетевой путь к файлу</param>
        /// <param name="itemType">тип запрашиваемого элемента</param>
        /// <returns></returns>
        public override (bool, StorageItem?) ContainsFile(string shareFilePath, StorageItemType itemType, int subRepoId = 0)
        {
            var ignoreCase = StringComparison.InvariantCultureIgnoreCase;
            StorageItem? res = null;

            switch (itemType)
            {
                case StorageItemType.MSI:
                    res = msiItems?.Where(i => (subRepoId == 0 || i.SubRepoID == subRepoId) &&
                            i.ShareFilePath.Equals(shareFilePath, ignoreCase)).FirstOrDefault();
                    break;

                case StorageItemType.MSP:
                    res = mspItems?.Where(i => (subRepoId == 0 || i.SubRepoID == subRepoId) &&
                            i.ShareFilePath.Equals(shareFilePath, ignoreCase)).FirstOrDefault();
                    break;

                case StorageItemType.EXE:
                    res = exeItems?.Where(i => (subRepoId == 0 || i.SubRepoID == subRepoId) &&
                            i.ShareFilePath.Equals(shareFilePath, ignoreCase)).FirstOrDefault();
                    break;

                case StorageItemType.Script:
                case StorageItemType.FlexNetSManuToolVBS:
                case StorageItemType.FlexNetSManuToolVBA:
                case StorageItemType.UpdatePackagerVBS:
                case StorageItemType.UpdatePackagerVBA:
                    res = scriptItems?.Where(i => (subRepoId == 0 || (subRepoId != 0 && i.SubRepoID == subRepoId)) &&
                            i.ShareFilePath.Equals(shareFilePath, ignoreCase)).FirstOrDefault();
                    break;
            }
            if (res is not null) return (true, res);

            return (false, null);
        }


        /// <summary>
        /// ищет отдельную vbs задачу в репу
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="shareFilePath"></param>
        /// <returns></returns>
        public override StorageItem? GetScript(StorageItem parent, string shareFilePath, int subRepoId = 0)
        {
            // The search runs over the parent's children plus, when Use holds, the repo's
            // standalone scripts, with the path compared case-insensitively.
            var Scripts = GetScripts(parent);
            if (Scripts == null) return null;

            var script = Scripts.Where(s => s.ShareFilePath.Equals(shareFilePath, StringComparison.InvariantCultureIgnoreCase) && (subRepoId == 0 || s.SubRepoID == subRepoId)).FirstOrDefault();

            return script;
        }

        public override HashSet<StorageItem> GetScripts(StorageItem Parent, string filter = "")
        {

            HashSet<StorageItem> items = new HashSet<StorageItem>();

            if (Parent is not null && Parent.Children is not null && Parent.Children.Count() > 0)
            {
                // An empty filter keeps every child; otherwise the child's name must contain the
                // filter in any case. An MSI's children also include its linked patches, so the
                // result is not limited to scripts.
                items = Parent.Children!.Where(s => filter.Empty() || (!filter.Empty() && s.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase))).ToHashSet() ?? EmptyRet;
            }

            if (Use)
            {
                // The repo's standalone scripts are appended with the same filter. ToHashSet drops
                // entries equal to ones already present.
                items = items.Concat(ScriptItems(filter)).ToHashSet();
            }
            return items;
        }





        public async override Task<bool?> ContainsAnyData()
        {

            // A non-buffered repo reads on demand once, unforced, and then answers from its sets;
            // this count includes regItems but not otherItems.
            if (!settings.Buf)
            {

                if (!DataIsProvided)
                {
                    if (Enabled.GetValueOrDefault())
                    {
                        await GetData("ContainsAnyData", false);
                    }
                }

                if (DataIsProvided)
                {
                    return msiItems.Count() > 0 || mspItems.Count() > 0 || scriptItems.Count() > 0 || exeItems.Count() > 0 || regItems.Count() > 0;
                }
            }
            else
            {
                // кэшированный WinRepo - всегда true
                DataIsProvided = true;  
                return await RepoNoEmpty();
            }
            // Reached when a read was not possible or did not mark the data as provided.
            return false;
        }

        private async void OnEnabledChanged(object sender, EventArgs eArgs)
        {
            // The message names the new state and is also passed as the request source of the read
            // that follows.
            var logMsg = $"WinServiceRepo({Name}) {(Enabled.GetValueOrDefault() ? "Enabled" : "TurnedOff")} NOW! WinServiceRepo.OnEnabledChanged";
            logger?.LogInfo(logMsg);

            // Only a switch to enabled triggers a read; turning the repo off keeps the current
            // sets.
            if (Enabled.GetValueOrDefault())
            {
                await GetData(logMsg);
            }
        }


        /// <summary>
        /// Сортировка элементов в наборе
        /// </summary>
        /// <param name="type">тип элементов, которые необходимо выбрать, если null отобрать все типы из хэш-набора</param>
        protected void SortStorageItems(StorageItemType? type = null)
        {
            // A null type means every category is handled; a specific type limits the work to that
            // one set.
            if (type == null || type == StorageItemType.MSI)
            {
                if (msiItems.Count() > 0)
                {
                    // Each sort builds a new set and reassigns the field, so a set handed out
                    // earlier by MsiItems() keeps its old order. The order is Welletec products
                    // first, then name, then version.
                    msiItems = new HashSet<StorageItem>(msiItems.OrderByDescending(c => c.IsWelletecProduct)
                                                                            .ThenBy(c => c.Name)
                                                                            .ThenBy(c => c.Version?.Version));
                }
            }

            if (type == null || type == StorageItemType.MSP)
            {
                if (mspItems.Count() > 0)
                {
                    // Patches are ordered with Welletec products first, then by name, before they
                    // are linked to installers.
                    mspItems = new HashSet<StorageItem>(mspItems
                        .OrderByDescending(c => c.IsWelletecProduct)
                        .ThenBy(c => c.Name));

                    if (msiItems.Count() > 0)
                    {
                        mspItems.ToList().ForEach(mspItem =>
                        {
                            try
                            {
                                // A patch belongs to the first MSI with the same product code and
                                // upgrade code whose version is not above the patch's
                                // TargetVersion. For a target of 2.1, an MSI at 2.0 matches and
                                // one at 2.2 does not. A null code or version throws, the empty
                                // catch swallows it, and the patch stays unlinked.
                                var msiItem = msiItems.FirstOrDefault(c => mspItem.TargetProductCode!.Equals(c.ProductCode) && mspItem.TargetVersion!.Version >= c.Version!.Version && mspItem.UpgradeCode!.Equals(c.UpgradeCode));

                                if (msiItem is not null)
                                {
                                    // Owner is set even when the patch is not added to the MSI's
                                    // children below.
                                    mspItem.Owner = msiItem;
                                    // если один и тот же, то в child не добавляем
                                    if (mspItem.IsArchive && msiItem.IsArchive || (!mspItem.IsArchive && !msiItem.IsArchive || ViewAll)) msiItem.Children.Add(mspItem); // добавляем чайлды в MSI, чтобы отображать в ГУИ 
                                }
                            }
                            catch { }
                        });
                    }
                }
            }

            if (type == null || type == StorageItemType.Script)
            {
                if (scriptItems is not null)
                {

                    // OrderBy is stable and sorts over the earlier ordering, so scripts end up
                    // ordered by name, with Welletec products first among equal names.
                    scriptItems = new HashSet<StorageItem>(scriptItems
                        .OrderByDescending(c => c.IsWelletecProduct)
                        .OrderBy(c => c.Name));

                    // Linking needs at least one MSI or patch; otherwise every script stays
                    // standalone.
                    if (msiItems.Count() > 0 || mspItems.Count() > 0) // если есть msi или msp в репо
                    {
                        scriptItems.ToList().ForEach(scriptItem =>
                        {
                            if (scriptItem is not null)
                            {
                                try
                                {
                                    // A script's owner is the first MSI in its directory or,
                                    // failing that, the first patch in its directory. A script
                                    // beside a patch alone becomes one of the patch's children.
                                    // The script also stays in scriptItems.
                                    var msiItem = msiItems.FirstOrDefault(c => scriptItem.FileDirectory.Equals(c.FileDirectory, StringComparison.InvariantCultureIgnoreCase)) ?? // В один каталог с msi файлом
                                            mspItems.FirstOrDefault(c => scriptItem.FileDirectory.Equals(c.FileDirectory, StringComparison.InvariantCultureIgnoreCase));   // в один каталог с msp файлом

                                    if (msiItem is not null)
                                    {
                                        scriptItem.Owner = msiItem;
                                        msiItem.Children.Add(scriptItem);
                                    }
                                }
                                catch { }
                            }
                        });
                    }
                }
            }

            if (type == null || type == StorageItemType.EXE)
            {
                if (exeItems.Count() > 0)
                {
                    // Same stable-ordering pattern as the scripts: by name with Welletec first
                    // among ties, then by the whole Version value.
                    exeItems = new HashSet<StorageItem>(exeItems.OrderByDescending(c => c.IsWelletecProduct).OrderBy(c => c.Name).ThenBy(c => c.Version));
                }
            }

            if (type == null || type == StorageItemType.Registration)
            {
                if (regItems.Count() > 0)
                {
                    regItems = new HashSet<StorageItem>(regItems.OrderByDescending(c => c.IsWelletecProduct).ThenBy(c => c.Name));
                }
            }
        }


        /// <summary>
        /// With no filter, the field's current set is returned itself, so a later Clear empties
        /// what the caller holds. After a sort replaces the field, the caller keeps the old
        /// instance. With a filter, a separate list is returned, matched on name in any case, e.g.
        /// "net" matches "DotNet Runtime".
        /// </summary>
        public override IEnumerable<StorageItem> MsiItems(string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
            {
                return msiItems;
            }

            return new List<StorageItem>(msiItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase)));
        }

        public override IEnumerable<StorageItem> MspItems(string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
            {
                return mspItems;
            }

            return new List<StorageItem>(mspItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase)));
        }

        public override IEnumerable<StorageItem> ScriptItems(string filter = "")
        {
            if (string.IsNullOrEmpty(filter)) return scriptItems;

            return new List<StorageItem>(scriptItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase)));
        }

        public override IEnumerable<StorageItem> ExeItems(string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
            {
                return exeItems;
            }

            return new List<StorageItem>(exeItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase)));
        }

        public override IEnumerable<StorageItem> RegItems(string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
            {
                return regItems;
            }

            return new List<StorageItem>(regItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase)));
        }



        /// <summary>
        /// The NoArchive variants always build a new list, so callers get a snapshot that later
        /// reads do not change.
        /// </summary>
        public override IEnumerable<StorageItem> MsiItemsNoArchive(string filter = "")
        {
            if (String.IsNullOrEmpty(filter))
            {
                return new List<StorageItem>(msiItems.Where(p => !p.IsArchive));
            }

            return new List<StorageItem>(msiItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase) && !p.IsArchive));
        }

        public override IEnumerable<StorageItem> MspItemsNoArchive(string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
            {
                return new List<StorageItem>(mspItems.Where(p => !p.IsArchive));
            }

            return new List<StorageItem>(mspItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase) && !p.IsArchive));
        }

        public override IEnumerable<StorageItem> ScriptItemsNoArchive(string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
            {
                return new List<StorageItem>(scriptItems.Where(p => !p.IsArchive));
            }

            return new List<StorageItem>(scriptItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase) && !p.IsArchive));
        }
        public override IEnumerable<StorageItem> ExeItemsNoArchive(string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
            {
                return new List<StorageItem>(exeItems.Where(p => !p.IsArchive));
            }

            return new List<StorageItem>(exeItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase) && !p.IsArchive));
        }

        public override IEnumerable<StorageItem> RegItemsNoArchive(string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
            {
                return new List<StorageItem>(regItems.Where(p => !p.IsArchive));
            }

            return new List<StorageItem>(regItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase) && !p.IsArchive));
        }

    }
}
