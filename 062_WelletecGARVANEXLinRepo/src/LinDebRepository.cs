/*
 * Implements a Debian-style package repository that reads package lists over HTTP and caches them
 * in the shared packages list inherited from LinRepository. Connect is the main entry point: it
 * refreshes the Enabled flag and the repository metadata, then calls GetAllPackages when data is
 * missing or a reload is forced. Update, UpdateSettings, the timer handler and the Enabled-changed
 * handler all route through Connect. GetAllPackages holds readSemaphore while it rebuilds the list
 * and sets DataIsProvided and LastGetDataTime, which Connect and OnCheckupTimer use to decide
 * whether to load again. Static helpers read a distribution's Release file, and a private routine
 * rebuilds and signs a remote rpm repository over SSH.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Text;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoSettings;
using Microsoft.Extensions.Logging;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Welletec.GARVANEX.LinRepo;

/// <summary>
/// Debian репозиторий
/// </summary>
public class LinDebRepository : LinRepository
{
    /// <summary>
    /// Настройки DEB репозитория
    /// </summary>
    public new LinuxDebRepositorySettings? Settings { get { return settings as LinuxDebRepositorySettings; } }

    /// <summary>
    /// Обработчик события изменения свойства Enabled настроек репозитория
    /// </summary>
    private async void OnEnabledChanged(object? sender, EventArgs eArgs)
    {
        // Fires on every Enabled change, but the log line is the only work done when the
        // repository is switched off.
        CommonData.ConsoleInfo($"LinuxDebRepo({Name}) {(Enabled == true ? "Enabled" : "TurnedOff")} NOW! LinuxDebRepo.OnEnabledChanged", LogLevel.Information);
        // Connects only for settings that are saved and not updated; a forced Connect then reloads
        // the package list even if data is already held.
        if (Enabled == true && Settings is { Saved: true, Updated: false })
        {
            await Connect("LinDebRepository.OnEnabledChanged", true);
        }
    }

    /// <summary>
    /// Тип файлов пакетов линукс репозитория Deb
    /// </summary>
    public override PackageFileType PackageFileType { get; } = PackageFileType.Deb;

    /// <summary>
    /// Конструктор объекта LinDebRepository
    /// </summary>
    public LinDebRepository(RepositorySettings settings, ILoggerFactory? loggerFactory, string tmpFolder) : base(settings, tmpFolder)
    {
        // The logger may stay null, so every log call below uses the null-conditional operator.
        logger = loggerFactory?.CreateLogger<LinDebRepository>();
        // Settings of any other type leave TmpFolder unchanged and do not subscribe the Enabled
        // handler.
        if (settings is LinuxDebRepositorySettings repoSettings)
        {
            // Each repository gets its own temp subfolder named from its Id, for example Id 7
            // gives "rdeb7" under the shared temp folder.
            TmpFolder = Path.Combine(TmpFolder, $"rdeb{settings.Id}");
            RepoEnabledChangedNotify += (sender, eArgs) => OnEnabledChanged(sender, eArgs);
        }
    }

    /// <summary>
    /// Содержит информацию о текущем используемом дистрибутиве
    /// </summary>
    public DebRepoDistribution? CurrentDistribution { get; set; }

    /// <summary>
    /// Получение текущей настройки использования репозитория
    /// </summary>
    public async override Task<bool?> GetEnabled(string requestSource, bool force = false, CancellationToken ct = default)
    {
        // An already enabled repository is not re-queried unless force is set; a disabled or
        // unknown state is always re-queried.
        if (!Enabled.GetValueOrDefault() || force)
        {
            await Settings.GetEnabled(requestSource);
            // When the repository is off or unknown, clearing DataIsProvided makes the next
            // Connect reload packages once the repository is on again.
            if (!Enabled.HasValue || Enabled.Value == false)
            {
                DataIsProvided = false;
            }
        }
        return Enabled;
    }

    /// <summary>
    /// Обновляет информацию о пакетах в репозитории
    /// </summary>
    public async override Task Update(bool force = false, int subRepoId = 0, CancellationToken ct = default)
    {
        // Update and Connect take the same path; force here reaches GetAllPackages through
        // Connect's reload check.
        await Connect("LinDebRepository.Update", force, ct);
    }

    /// <summary>
    /// Выполняет процедуру очистки врменного каталога репозитория
    /// </summary>
    public override async Task ClearTempFolder()
    {
        // A false first item of the returned tuple means the folder was not cleared; the error is
        // only logged, not thrown.
        var result = await CommonFunc.ClearFolderAsync(TmpFolder, 5);
        if (!result.Item1)
            logger?.LogError("Не выполнена процедура очистки каталога временных файлов репозитория: " + TmpFolder);
    }

    /// <summary>
    /// Вызывается при срабатывании таймера обновления - ежечасно по-умолчанию (+ враппер события - запуск отдельного потока)
    /// </summary>
    public override async void OnCheckupTimer()
    {
        // Enabled is always re-read with force on each tick, so an external switch-off is picked
        // up within one timer period.
        await GetEnabled($"LinDebRepository({Name}).OnCheckupTimer", true);

        // Throttles reloads: with a GetDataMinInterval of 60 and the last load 45 minutes ago,
        // this tick skips Update.
        if (DateTime.Now.Subtract(LastGetDataTime).TotalMinutes >= GetDataMinInterval)
        {
            await Update(true);
        }

        // Subscribers are notified on every tick, whether or not a reload happened.
        RaiseCheckupTimerNotify(this, EventArgs.Empty);
    }

    /// <summary>
    /// Адрес Интернет репозитория
    /// </summary>
    public string repoAddress => Settings?.URL ?? "";

    /// <summary>
    /// Управляемый ли репозиторий
    /// </summary>
    public new bool Manageable => Settings?.Manageable ?? false;

    /// <summary>
    /// Порт репозитория
    /// </summary>
    public new string Port => Settings?.Port ?? "";

    /// <summary>
    /// Получение списка пакетов по критерию
    /// </summary>
    public async override Task<IEnumerable<IPackage>> GetPackages(string? filter, CancellationToken ct)
    {
        // Any failure, including cancellation, is swallowed and yields an empty list instead of an
        // exception.
        try
        {
            // The first call triggers a full load; later calls filter the cached list without a
            // network request.
            if (packages == null)
            {
                await GetAllPackages(ct);
            }
            ct.ThrowIfCancellationRequested();
            if (packages != null)
            {
                // Matches a case-insensitive substring of the name, so "lib" matches "LibSSL" and
                // "zlib".
                if (!string.IsNullOrWhiteSpace(filter))
                    return packages.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase)).OrderBy(p => p.Name).ToList();
                else
                    return packages.OrderBy(p => p.Name).ToList();
            }
        }
        catch
        {
        }
        return new List<IPackage>();
    }

    /// <summary>
    /// Получение списка deb пакетов по фильтру
    /// </summary>
    public async Task<IEnumerable<DebianPackage>> GetPackages(string? filter, string? distribution, CancellationToken ct)
    {
        try
        {
            if (packages == null)
            {
                await GetAllPackages(ct);
            }
            ct.ThrowIfCancellationRequested();
            StringComparison comparison = StringComparison.InvariantCultureIgnoreCase;
            if (packages != null)
            {
                // A null or empty distribution, or the literal "all", means no distribution
                // filter.
                if (string.IsNullOrEmpty(distribution) || distribution == "all")
                {
                    if (!string.IsNullOrWhiteSpace(filter))
                        return packages.Select(p => (DebianPackage)p).ToList().Where(p => p.Name.Contains(filter, comparison)).OrderBy(p => p.Name);
                    else
                        return packages.Select(p => (DebianPackage)p).ToList().OrderBy(p => p.Name);
                }
                if (!string.IsNullOrWhiteSpace(filter))
                    return packages.Select(p => (DebianPackage)p).ToList().Where(p => p.Distribution == distribution && p.Name.Contains(filter, comparison)).OrderBy(p => p.Name);
                else
                    return packages.Select(p => (DebianPackage)p).ToList().Where(p => p.Distribution == distribution).OrderBy(p => p.Name);
            }
        }
        catch {}
        return new List<DebianPackage>();
    }

    /// <summary>
    /// Фабрика для создания DEB пакета
    /// </summary>
    /// <param name="rawParameters">Список данных из строки итога архитектуры</param>
    /// <param name="distrib">Дистрибутив</param>
    public IPackage CreatePackage(string rawParameters, string distrib)
    {
        // Clearing the error first means LinRepoErrorMessage afterwards reflects only this
        // package.
        ResetError();
        try
        {
            // An empty block raises ArgumentNullException, which the catch below turns into an
            // error package.
            if (string.IsNullOrEmpty(rawParameters))
                throw new ArgumentNullException(nameof(rawParameters));
            return new DebianPackage().WithParameters(rawParameters, distrib);
        }
        catch (Exception e)
        {
            LinRepoErrorMessage = e.Message;
            logger?.LogError("LinRepository.CreatePackage /factory/ error: " + e.Message);
            // Failures never throw to the caller; they come back as an error package carrying the
            // distribution and message.
            return DebianPackage.WithError(distrib, e.Message);
        }
    }
    
    /// <summary>
    /// Фабрика для создания DEB пакета
    /// </summary>
    /// <param name="rawParameters">Коллекция свойств пакета</param>
    /// <param name="distrib">Дистрибутив</param>
    /// <returns></returns>
    public IPackage CreatePackage(string[] rawParameters, string distrib)
    {
        ResetError();
        try
        {
            // Only an empty array is rejected here; a null array throws inside the try and also
            // ends as an error package.
            if (rawParameters.Length == 0)
                throw new ArgumentNullException(nameof(rawParameters));
            return new DebianPackage().WithParameters(rawParameters, distrib);
        }
        catch (Exception e)
        {
            LinRepoErrorMessage = e.Message;
            logger?.LogError("LinRepository.CreatePackage /factory/ error: " + e.Message);
            return DebianPackage.WithError(distrib, e.Message);
        }
    }

    /// <summary>
    /// Вызывает методы обновления данных репозитория в зависимости от типа репозитория, имеем дело только с HTTP
    /// </summary>
    public async override Task<IEnumerable<IPackage>> GetAllPackages(CancellationToken ct)
    {
        // The semaphore allows one rebuild at a time, so concurrent Connect or GetPackages calls
        // wait instead of rebuilding the shared list in parallel.
        await readSemaphore.WaitAsync();
        try
        {
            RaiseReadStartNotify(this, EventArgs.Empty);
            ResetError();
            // The list is reset even when Use is false, so a disabled repository ends with an
            // empty but provided list.
            packages = new List<IPackage>();
            if (Use)
            {
                try
                {
                    var t = "Репозиторий " + Name + (Settings?.UsedMetadata?.Info() ?? "");
                    var distribs = Settings?.UsedMetadata?.Where(dist => dist.Distribution.Enabled);
                    if (distribs != null)
                    {
                        foreach (var distrib in distribs)
                        {
                            ct.ThrowIfCancellationRequested();
                            // Architecture choice falls back in three steps: the selected ones,
                            // then amd64 if it is listed, then every known architecture.
                            var architectList = distrib.Architectures.SelectedKeyList(true, true);
                            if (architectList.Count == 0)
                            {
                                architectList = distrib.Architectures.ExpectedKeyList(new[] { "amd64" }, true);
                            }
                            if (architectList.Count == 0)
                            {
                                architectList = distrib.Architectures.KeyList(true);
                            }
                            // A distribution with no architectures at all adds no packages.
                            if (architectList.Count() > 0)
                            {
                                foreach (var sc in distrib.Components.Where(comp => comp.Enabled && comp.Selected))
                                {
                                    foreach (var arch in architectList)
                                    {
                                        ct.ThrowIfCancellationRequested();
                                        // Builds the standard index path, for example
                                        // URL/dists/stable/main/binary-amd64/Packages, for each
                                        // pair of selected component and architecture.
                                        Uri po = new(Settings!.URL + "/dists/" + distrib.Distribution.Key + "/" + sc.Key + "/" + $"binary-{arch}/Packages");
                                        using (HttpClient client = new())
                                        {
                                            client.Timeout = TimeSpan.FromSeconds(60);
                                            try
                                            {
                                                // The linked token limits each request to 30 seconds
                                                // while still honouring cancellation through ct.
                                                using var lcts = CommonFunc.CreateLinkedTokenSourceSafe(ct, TimeSpan.FromSeconds(30)); // ct может быть исходным токеном приложения
                                                HttpResponseMessage? r = await client.GetAsync(po, lcts.Token);
                                                // Non-success responses add nothing and are not
                                                // recorded as errors; only exceptions set
                                                // LinRepoErrorMessage.
                                                if (r.IsSuccessStatusCode)
                                                {
                                                    // The index text is split into lines and then into
                                                    // blocks, one block per package record, each passed
                                                    // to the array CreatePackage overload.
                                                    var data = (await r.Content.ReadAsStringAsync()).SplitIntoLines(StringSplitOptions.None).SplitLinesBlocks();
                                                    // Concat then ToList builds a new list per index, so
                                                    // packages from earlier indexes are kept.
                                                    packages = packages.Concat(data.Select(c => CreatePackage(c, distrib.Distribution.Key))).ToList();
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                LinRepoErrorMessage = ex.Message;
                                                // A failing index is logged and skipped, and the
                                                // loops go on with the next component or
                                                // architecture.
                                                logger?.LogError("LinRepository.GetAllPackages error: " + ex.Message);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception er)
                {
                    LinRepoErrorMessage = er.Message;
                    logger?.LogError("LinRepository.GetAllPackages error: " + er.Message);
                }
            }
            // The same package can come from several components or architectures; duplicates, as
            // judged by IPackageComparer, are removed here.
            packages = packages.Distinct(new IPackageComparer()).ToList();
            // These flags are set even after errors, so a partial list counts as provided until a
            // forced reload.
            DataIsProvided = true;
            LastGetDataTime = DateTime.Now;
            RaiseReadFinishNotify(this, EventArgs.Empty);
            AutoTaskChecked = false;
        }
        finally
        {
            // Released in finally so that a cancellation or exception does not leave later loads
            // blocked.
            readSemaphore.Release();
        }
        return packages;
    }

    /// <summary>
    /// Асинхронное чтение пакетов apt-cache dump в формате IAsyncEnumerable
    /// </summary>
    public async IAsyncEnumerable<Dictionary<string, string>> GetAllPackagesAsync()
    {
        // Runs the local apt-cache tool and streams its dump output, so it reads the host's
        // package cache rather than this repository's URL.
        var processInfo = new ProcessStartInfo
        {
            FileName = "apt-cache",
            Arguments = "dump",
            RedirectStandardOutput = true,
            UseShellExecute = false,
            CreateNoWindow = true,
            StandardOutputEncoding = Encoding.UTF8
        };
        using var process = Process.Start(processInfo);
        // If the process cannot be started, the sequence is empty.
        if (process == null) yield break;
        var package = new Dictionary<string, string>();
        string? line;
        while ((line = await process.StandardOutput.ReadLineAsync()) != null)
        {
            // A blank line ends a record; consecutive blank lines yield nothing because an empty
            // dictionary is not returned.
            if (string.IsNullOrWhiteSpace(line))
            {
                if (package.Count > 0)
                    yield return package;
                package = new Dictionary<string, string>();
                continue;
            }
            int sep = line.IndexOf(':');
            // Lines with no colon, or a colon as the first character, are skipped.
            if (sep <= 0) continue;
            string key = line[..sep].Trim();
            // A repeated key in one record overwrites the earlier value; "Version: 1.2" gives key
            // "Version" and value "1.2".
            string value = line[(sep + 1)..].Trim();
            package[key] = value;
        }
        // The last record is returned even when the output does not end with a blank line.
        if (package.Count > 0)
            yield return package;
    }

    /// <summary>
    /// Получение деталей по дистрибутиву, например, CodeName
    /// </summary>
    /// <param name="repoUri">Адрес репозитория</param>
    /// <param name="dist">Дистрибутив</param>
    /// <returns></returns>
    public static async Task<Dictionary<string, string>> GetRelease(string repoUri, string dist)
    {
        // Any failure, including a malformed URI or a timeout, returns an empty dictionary.
        var result = new Dictionary<string, string>();
        try
        {
            using (HttpClient client = new() { Timeout = TimeSpan.FromSeconds(15) })
            {
                Uri po = new(repoUri + "/dists/" + dist + "/Release");
                try
                {
                    // This request has no cancellation token; only the 15-second client timeout
                    // bounds it.
                    HttpResponseMessage? r = await client.GetAsync(po);
                    if (r.IsSuccessStatusCode)
                        result = (await r.Content.ReadAsStringAsync()).ParseKeyValueString();
                }
                catch { }
            }
        }
        catch { }
        return result;
    }

    /// <summary>
    /// Получение компонентов по дистрибутиву
    /// </summary>
    public static async Task<IEnumerable<string>> GetComponents(string repoUri, string dist)
    {
        IEnumerable<string> result = new List<string>();
        try
        {
            using (HttpClient client = new() { Timeout = TimeSpan.FromSeconds(15) })
            {
                // Reads the same Release file as GetRelease but returns only its Components field.
                Uri po = new(repoUri + "/dists/" + dist + "/Release");
                HttpResponseMessage? r = await client.GetAsync(po);
                if (r.IsSuccessStatusCode)
                {
                    var data = (await r.Content.ReadAsStringAsync()).ParseKeyValueString();
                    if (data.ContainsKey("Components"))
                    {
                        // The field is split on spaces and commas, so "main contrib,non-free"
                        // gives three components.
                        result = data["Components"].SplitString(new[] { " ", "," }).ToList();
                    }
                }
            }
        }
        catch { }
        return result;
    }

    /// <summary>
    /// Загружает список репозитория если у репозитория нет действующих пакетов
    /// </summary>
    public async override Task<int> GetPackages(bool force = false, CancellationToken ct = default)
    {
        // Reloads when forced or when the list is missing or empty, so a repository that returned
        // nothing is retried on each call.
        if (force || packages == null || (packages != null && packages.Count() == 0))
        {
            await GetAllPackages(ct);
        }
        if (packages != null) return packages.Count();
        return 0;
    }

    /// <summary>
    /// Обновляет настройки текущего репозитория (при этом пересоздает соединение - обнуляет списки адаптеров и доверенных сетей)
    /// </summary>
    public async override Task UpdateSettings(RepositorySettings settings, string source, bool force = true)
    {
        // Settings of any other type are ignored, with no update and no notification.
        if (settings is LinuxDebRepositorySettings repoSettings)
        {
            // The base update is always forced, whatever value force has.
            await base.UpdateSettings(repoSettings, source, true);
            // The forced Connect reloads packages so the list matches the new settings before
            // subscribers are notified.
            await Connect("LinDebRepository.UpdateSettings", true);
            RaiseUpdateNotify(this, EventArgs.Empty);
        }
    }

    private void ResetError()
    {
        LinRepoErrorMessage = "";
    }

    /// <summary>
    /// Устанавливает соединение с репозиторием и загружает пакеты
    /// </summary>
    public async override Task Connect(string source, bool force = false, CancellationToken ct = default)
    {
        ResetError();
        try
        {
            // Connect refreshes Enabled but does not stop when it is off; GetAllPackages then
            // checks Use.
            await GetEnabled("Connect << " + source, force, ct);
            // Without a URL no metadata is read and no packages are loaded.
            if (!string.IsNullOrWhiteSpace(repoAddress))
            {
                var state = await Settings!.GetMetadata($"Connect(force = {force}) << {source}", ct);
                ct.ThrowIfCancellationRequested();
                // Packages load only when metadata is available and either no data is held yet or
                // force is set.
                if (state && (!DataIsProvided || force))
                {
                    await GetAllPackages(ct);
                }
            }
        }
        catch
        {
        }
        // PackagesCount is updated even when the steps above fail, reflecting whatever list is
        // held.
        PackagesCount = packages?.Count() ?? 0;
    }

    /// <summary>
    /// Обновление репозитория rpm
    /// </summary>
    /// <param name="sshClient">SSH клиент</param>
    /// <param name="fullPackagePath">Путь к пакетам на репозитории</param>
    /// <param name="host">Адрес</param>
    /// <param name="username">Имя пользователя</param>
    /// <param name="password">Пароль</param>
    /// <returns></returns>
    private async Task<(bool, string)> UpdateRepo(SshClient sshClient, string fullPackagePath, string host, string username, string password)
    {
        var result = "";
        try
        {
            // The marker "EMPTY" means no passphrase was found, and the signing step is skipped.
            string rpmPass = "EMPTY";
            // 1. Получить gpg пароль
            var commandText = "cat /repo/docker/.env | grep GPGPASS";
            using (var command = sshClient.CreateCommand(commandText))
            {
                try
                {
                    var output = command.Execute();
                    if (command.ExitStatus == 0)
                    {
                        // Drops the first eight characters of the matched line, the length of the
                        // "GPGPASS=" prefix, and keeps the rest as the passphrase.
                        rpmPass = output.Substring(8).TrimUndue();
                    }
                }
                catch (Exception)
                {
                }
            }

            // 2. Установить команды по обновлению репозитория
            if (rpmPass != "EMPTY")
            {
                // Runs createrepo on the package folder and then signs repomd.xml, feeding the
                // passphrase on standard input; every argument is single-quoted.
                var innerCommand = $"createrepo --update {ShellQuote(fullPackagePath + "/")} && yes {ShellQuote(rpmPass)} | gpg --batch --passphrase-fd 0 --detach-sign --armor --yes {ShellQuote(fullPackagePath + "/repodata/repomd.xml")}";
                commandText = $"docker exec -i rpm bash -c {ShellQuote(innerCommand)}";
                using (var command = sshClient.CreateCommand(commandText))
                {
                    try
                    {
                        var output = command.Execute();
                        Console.WriteLine(output);
                        // A non-zero exit status or an exception falls through to the script
                        // method below.
                        if (command.ExitStatus == 0)
                        {
                            return (true, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        // тогда следующий способ
                    }
                }
            }

            // 3. Выполнить readme-скрипт
            var readmeScript = "";
            var parts = CommonFunc.SplitAddress(fullPackagePath);
            // Joins the path segments after the last "rpm" segment with no separator, so segments
            // [repo, rpm, el, 8] give "el8".
            for (int p = parts.Length - 1; p >= 0 && parts[p] != "rpm"; p--)
            {
                readmeScript = parts[p] + readmeScript;
            }
            // With the example above the script path becomes /repo/scripts/rpm-el8.sh.
            readmeScript = "/repo/scripts/rpm-" + readmeScript + ".sh";
            try
            {
                var command = "ssh repo update";
                var arguments = $"{username}@{host} {ShellQuote(readmeScript)}";
                // Runs the script through the ssh client with a forced terminal, passing the
                // password to the process helper.
                var execResult = await OrdinaryProcess.ExecuteAsync(command, "ssh", "-tt " + arguments, (true, true), password, 0, "", null, false, null, null, default);
                if (execResult.Item1 == 0)
                {
                    return (true, "");
                }
                // On a non-zero exit the second item of the helper's result becomes the error
                // text.
                result = execResult.Item2;
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
        }
        catch (Exception e)
        {
            result = e.Message;
        }
        return (false, result);
    }

    /// <summary>
    /// Заключает значение в одинарные кавычки для передачи в командную оболочку
    /// </summary>
    private static string ShellQuote(string value)
    {
        // Single quotes are closed, escaped and reopened, so a'b becomes 'a'\''b' and the shell
        // reads it as one literal word.
        return "'" + value.Replace("'", "'\\''") + "'";
    }

    /// <summary>
    /// Проверяет доступность удаленной страницы по указанному адресу url
    /// </summary>
    public async Task<bool> UrlIsValid(string url)
    {
        try
        {
            using HttpClient httpClient = new();
            // The URL always gets a trailing slash and the HEAD request goes to that base address.
            httpClient.BaseAddress = new Uri(url.WithEndSlash());
            httpClient.Timeout = TimeSpan.FromSeconds(5);
            var request = new HttpRequestMessage { Method = HttpMethod.Head };
            HttpResponseMessage response = await httpClient.SendAsync(request);
            // Redirect and error status codes give false, and so do timeouts and every exception.
            return response.IsSuccessStatusCode;
        }
        catch (WebException ex)
        {
            if (ex.Status == WebExceptionStatus.ProtocolError)
            {
                return false;
            }
        }
        catch (Exception)
        {
        }
        return false;
    }

}
