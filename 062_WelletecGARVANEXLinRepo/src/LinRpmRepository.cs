/*
 * Turns an RPM repository published as HTTP directory listings into an in-memory package
 * catalogue, and can rebuild and sign a remote repository over SSH. Connect, Update,
 * UpdateSettings and the checkup timer all lead into GetAllPackages. GetAllPackages crawls the
 * listing into a RepoBranch tree held in Branches, then hands the root to GetRepodata. GetRepodata
 * downloads each leaf's repomd.xml and its filelists files and passes them to Parse, which appends
 * RpmPackage entries to the shared packages list. Branches must be filled before GetRepodata runs,
 * and packages must exist before Parse is called. DataIsProvided and LastGetDataTime decide when
 * the next reload happens.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoSettings;
using Microsoft.Extensions.Logging;
using Renci.SshNet;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using static System.Net.Mime.MediaTypeNames;

namespace Welletec.GARVANEX.LinRepo;
/// <summary>
/// An rpm-type repository whose catalogue is rebuilt from repodata XML; filtered queries read the
/// packages list inherited from LinRepository.
/// </summary>
public class LinRpmRepository : LinRepository
{
    public LinuxRpmRepositorySettings? Settings { get => settings as LinuxRpmRepositorySettings; }
    public override PackageFileType PackageFileType { get; } = PackageFileType.rpm;
    /// <summary>
    /// Filled by GetRepoStructureRelative in post-order, so a folder is added only after all its
    /// sub-folders; the root ends up last and is found later by Parent == null.
    /// </summary>
    public List<RepoBranch> Branches = new();
    private List<IPackage> EmptyRet = new List<IPackage>();

    /// <summary>
    /// Only rpm settings get a private temp subfolder and the enabled-change handler; with other
    /// settings both steps are skipped.
    /// </summary>
    public LinRpmRepository(RepositorySettings settings, ILoggerFactory loggerFactory, string tmpFolder) : base(settings, tmpFolder)
    {
        logger = loggerFactory?.CreateLogger<LinRpmRepository>();
        if (settings is LinuxRpmRepositorySettings Sett)
        {
            // The subfolder name includes the settings Id, so each repository keeps its own
            // extracted metadata. If creation fails, TmpFolder keeps the base folder that was
            // passed in.
            string TmpDir = Path.Combine(TmpFolder, $"rrpm{settings.Id}");
            if (!Directory.Exists(TmpDir))
            {
                try
                {
                    Directory.CreateDirectory(TmpDir);
                    TmpFolder = TmpDir;
                }
                catch (Exception ex)
                {
                    CommonData.LogError("Не удалось создать папку для распаковки метаданных rmp-репозитория: " + ex.Message);
                }
            }
            else
            {
                TmpFolder = TmpDir;
            }

            // Each change of the enabled state may trigger a forced reload through
            // OnEnabledChanged.
            RepoEnabledChangedNotify += (sender, eArgs) => OnEnabledChanged(sender, eArgs);
        }
    }


    private async void OnEnabledChanged(object? sender, EventArgs eArgs)
    {
        CommonData.ConsoleInfo($"LinuxRpmRepo({Name}) {((Enabled ?? false) ? "Enabled" : "TurnedOff")} NOW! LinuxRpmRepo.OnEnabledChanged", LogLevel.Information);

        // Reloads only when the repo has just become enabled and its settings are saved but not
        // marked as updated.
        if ((Enabled ?? false) && (Settings?.Saved ?? false) && !(Settings?.Updated ?? false))
        {
            await Connect("LinRpmRepository.OnEnabledChanged", true);
        }
    }

    /// <summary>
    /// Asks the settings again only while the repo is not enabled or when forced. If it is still
    /// disabled afterwards, DataIsProvided is cleared so the next Connect reloads.
    /// </summary>
    public override async Task<bool?> GetEnabled(string requestSource, bool force = false, CancellationToken ct = default)
    {
        if (!(Enabled ?? false) || force)
        {
            await Settings!.GetEnabled(requestSource);

            if (!(Enabled ?? false))
                DataIsProvided = false;
        }
        return Enabled;
    }

    public string? repoAddress { get => Settings!.URL; }

    /// <summary>
    /// Always goes through Connect, so the enabled check and the DataIsProvided test apply here
    /// too.
    /// </summary>
    public override async Task Update(bool force = false, int subRepoId = 0, CancellationToken ct = default)
    {
        await Connect("LinRpmRepository.Update", force, ct);
    }

    /// <summary>
    /// A failed cleanup is only logged; callers carry on either way.
    /// </summary>
    public override async Task ClearTempFolder()
    {
        var res = await CommonFunc.ClearFolderAsync(TmpFolder);
        if (!res.result)
        {
            logger?.LogError("Не выполнена процедура очистки каталога временных файлов репозитория: " + this.TmpFolder);
        }
    }

    /// <summary>
    /// Re-checks the enabled state on every tick and raises the checkup event even when no reload
    /// was due.
    /// </summary>
    public override async void OnCheckupTimer()
    {
        await GetEnabled("LinRpmRepository(" + Name + ").OnCheckupTimer", true);
        // A reload happens once the minutes since the last successful read reach
        // GetDataMinInterval. For example, with an interval of 30, a read 31 minutes old triggers
        // a forced Update.
        if (DateTime.Now.Subtract(LastGetDataTime).TotalMinutes >= GetDataMinInterval)
        {
            await Update(force: true);
        }

        RaiseCheckupTimerNotify(this, EventArgs.Empty);
    }

    /// <summary>
    /// Rebuilds the whole tree on each call, then marks every folder with no sub-folders as
    /// Storage, meaning a leaf that should hold repodata.
    /// </summary>
    public async Task GetRepoStructure(CancellationToken ct = default)
    {
        Branches.Clear();
        await GetRepoStructureRelative(repoAddress!, ct: ct);

        foreach (var branch in Branches)
        {
            // Children is created only when the first child is attached, so it is null for every
            // leaf. The empty-list check below covers the same case.
            if (branch.Children == null)
            {
                branch.Storage = true;
                continue;
            }
            if (branch.Children?.Count() == 0)
            {
                branch.Storage = true;
                continue;
            }
        }
    }

    /// <summary>
    /// Fetches the HTML listing at addr and recurses into each linked entry that is not skipped. A
    /// node is added to Branches only if its page had at least one link (Folder set).
    /// </summary>
    private async Task GetRepoStructureRelative(string addr, RepoBranch? parent = null, CancellationToken ct = default)
    {
        using HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        string responseBody = "";
        Uri uri = new Uri(addr ?? "");
        try
        {
            // The request is limited to 30 seconds and to the caller's token, inside the client's
            // own 60-second limit.
            using var lcts = CommonFunc.CreateLinkedTokenSourceSafe(ct, TimeSpan.FromSeconds(30));
            HttpResponseMessage response = await client.GetAsync(uri, lcts.Token);
            if (response.IsSuccessStatusCode)
            {
                responseBody = await response.Content.ReadAsStringAsync();
                var urls = responseBody.FindHtmlHRefs();
                if (urls.Count() > 0)
                {
                    if (parent == null)
                    {
                        // The root branch takes its name from the last segment that SplitAddress
                        // returns for the start address.
                        var folders = CommonFunc.SplitAddress(addr);

                        parent = new RepoBranch(folders[folders.Count() - 1], addr);
                    }
                    parent.Folder = true;
                    foreach (string url in urls)
                    {
                        ct.ThrowIfCancellationRequested();
                        // Metadata folders and package, archive, signature and XML files are not
                        // followed; only links left after this filter become sub-branches.
                        if (url == "repodata" || url.EndsWith(".rpm") || url.EndsWith(".deb") || url.EndsWith(".gz") || url.EndsWith(".bz2") || url.EndsWith(".gpg") || url.EndsWith(".xml"))
                            continue;

                        // The constructor attaches the new branch to parent.Children, so the child
                        // counts for its parent even if its own page later fails or has no links.
                        RepoBranch branch = new RepoBranch(url, addr, parent);
                        string newAddr = addr + "/" + url;
                        await GetRepoStructureRelative(newAddr, branch, ct);
                    }
                }

                // The parent is added after its children have been crawled, which gives Branches
                // its post-order.
                if (parent != null)
                {
                    if (parent.Folder)
                        Branches.Add(parent);
                }
            }
        }
        catch (Exception ex)
        {
            // HTTP errors, timeouts and cancellation from the loop above are logged and swallowed
            // at the level where they occur. A failing sub-folder does not stop its siblings, and
            // no exception leaves GetRepoStructure.
            this.logger?.LogError($"RmpRepo {Name}.GetRepoStructureRelative error: {ex.Message} ");
        }
    }

    /// <summary>
    /// Builds a yum .repo section from the settings, with lines joined by CRLF. gpgcheck is 1 or 0
    /// from KeyCheck, and a gpgkey line is added only when key checking is on and KeyURL is not
    /// empty.
    /// </summary>
    public string RepoSource
    {
        get
        {
            string key = "";
            if (Settings.KeyCheck && !string.IsNullOrEmpty(Settings.KeyURL))
                key = "\ngpgkey=" + Settings.KeyURL;

            string addr = Settings.URL;
            // When this settings flag is set and the URL's last segment is "rpm", the base URL
            // gets "/osid/lsb_release" appended after any trailing slash is removed.
            if (Settings.Welletec)
            {
                var folders = CommonFunc.SplitAddress(addr);
                if (folders[folders.Length-1] == "rpm")
                    addr = addr.WithoutEndSlash() + "/osid/lsb_release";
            }

            return $"[{Settings.RepoName}]\r\nname={Settings.RepoName}\r\nbaseurl={addr}\r\nenabled=1\r\ngpgcheck={(Settings.KeyCheck ? "1" : "0")}{key}";
        }
    }
    /// <summary>
    /// Empty when key checking is off; otherwise KeyURL as stored.
    /// </summary>
    public string KeySource
    {
        get
        {
            if (!Settings.KeyCheck)
                return string.Empty;
            return Settings.KeyURL;
        }
    }

    /// <summary>
    /// Checks the enabled state without forcing, then loads packages when an address is configured
    /// and the data is missing or a reload is forced.
    /// </summary>
    public override async Task Connect(string source, bool force = false, CancellationToken ct = default)
    {
        await GetEnabled("LinRpmRepo(" + Name + ").Connect", false);

        if (!string.IsNullOrWhiteSpace(repoAddress))
        {
            if (!DataIsProvided || (force))
                await GetAllPackages(ct);
        }
    }

    /// <summary>
    /// Reloads when forced or when the list is null or empty, then returns its count, or 0 if it is
    /// still null.
    /// </summary>
    public override async Task<int> GetPackages(bool force = false, CancellationToken ct = default)
    {
        if (force || (packages == null || (packages != null && packages.Count() == 0)))
            await GetAllPackages(ct);

        if (packages != null)
            return packages.Count();
        return 0;
    }

    /// <summary>
    /// Refreshes packages for the subtree under branch, which defaults to the root. Returns whether
    /// any packages exist overall, plus the filelists files whose parse found no packages.
    /// </summary>
    public async Task<(bool? Success, List<string> Failures)> GetRepodata(RepoBranch branch)
    {
        if (packages == null)
            packages = new List<IPackage>();

        List<string> failures = new List<string>();

        // With no root in Branches, branch stays null: nothing is loaded, no read-finish event is
        // raised, and the result reflects the current list.
        if (branch == null)
            branch = Branches?.Where(br => br.Parent == null).FirstOrDefault();

        if (branch != null)
        {
            // The root clears the whole list. Any other branch removes only packages whose Path
            // starts with its FullName, which covers that branch and everything below it.
            if (branch.Parent == null)
                packages.Clear();
            else
                packages?.RemoveAll(pack => ((pack as RpmPackage)?.Path ?? "").StartsWith(branch.FullName));

            var branches = branch.GetAll();
            // Only leaf branches are read; folders in between hold no repodata of their own.
            foreach (var br in branches.Where(br => br.Storage))
            {
                try
                {
                    using HttpClient client = new HttpClient();
                    client.Timeout = TimeSpan.FromSeconds(15);
                    string filename;
                    // Tries the plain repomd.xml first and falls back to the gzipped name only if
                    // the download fails.
                    var res = await CommonFunc.GetFileTo(br.Address + "/repodata/repomd.xml", TmpFolder);
                    if (!res.result)
                        res = await CommonFunc.GetFileTo(br.Address + "/repodata/repomd.xml.gz", TmpFolder);

                    if (res.result)
                    {
                        filename = res.destinationPath!;
                        // Gzipped files are extracted with SevenZip into TmpFolder. If extraction
                        // fails, filename is emptied and this branch is skipped.
                        if (filename.EndsWith("gz"))
                        {
                            filename = string.Empty;
                            var resZip = await SevenZip.SevenZipExtractFile(res.destinationPath!, "xml", TmpFolder);
                            if (resZip.success)
                                filename = resZip.path;
                        }
                        if (!string.IsNullOrEmpty(filename))
                        {
                            // Each Parse is waited on for at most 20 seconds.
                            CancellationTokenSource timeoutSignal = new CancellationTokenSource(TimeSpan.FromSeconds(20));
                            var resParse = await Parse(filename, br.FullName).WaitAsync(timeoutSignal.Token);
                            bool Abort = timeoutSignal.IsCancellationRequested;
                            timeoutSignal.Dispose();
                            if (Abort)
                            {
                                logger?.LogError("RmpRepository Parse TimeOut!!! ");
                                continue;
                            }
                            // Filelists locations from repomd.xml are relative to the branch
                            // address, so each one is downloaded from br.Address plus the href.
                            if (resParse.filelists.Count() > 0)
                            {
                                foreach (var fl in resParse.filelists)
                                {
                                    res = await CommonFunc.GetFileTo(br.Address + "/" + fl, TmpFolder);
                                    if (res.result)
                                    {
                                        filename = res.destinationPath!;
                                        if (filename.EndsWith("gz"))
                                        {
                                            filename = string.Empty;
                                            var resZip = await SevenZip.SevenZipExtractFile(res.destinationPath!, "xml", TmpFolder);
                                            if (resZip.success)
                                                filename = resZip.path;
                                        }
                                        if (!string.IsNullOrEmpty(filename))
                                        {
                                            timeoutSignal = new CancellationTokenSource(TimeSpan.FromSeconds(20));
                                            resParse = await Parse(filename, br.FullName).WaitAsync(timeoutSignal.Token);
                                            Abort = timeoutSignal.IsCancellationRequested;
                                            timeoutSignal.Dispose();
                                            if (Abort)
                                            {
                                                logger?.LogError("RmpRepository Parse TimeOut!!! ");
                                                continue;
                                            }
                                            // Only filelists files are recorded as failures; a
                                            // repomd.xml with no package entries is expected and
                                            // is not checked.
                                            if (!resParse.result)
                                                failures.Add(filename);
                                        }
                                    }
                                }
                                continue;
                            }
                        }
                    }
                }
                catch
                {

                }
            }

            // These run even if every branch failed, since exceptions in the loop above are
            // swallowed per branch. The data counts as provided and the reload timer restarts.
            DataIsProvided = true;
            LastGetDataTime = DateTime.Now;
            await ClearTempFolder();
            RaiseReadFinishNotify(this, EventArgs.Empty);

        }

        return ((packages?.Count ?? 0) > 0, failures);
    }

    /// <summary>
    /// Concurrent reads wait on readSemaphore, and it is released in finally even if the crawl or
    /// parse throws. The return value is null if no root branch was found and the list was never
    /// created.
    /// </summary>
    public override async Task<IEnumerable<IPackage>> GetAllPackages(CancellationToken ct)
    {
        await readSemaphore.WaitAsync(ct);
        try
        {
            RaiseReadStartNotify(this, EventArgs.Empty);

            await GetRepoStructure();
            if (Branches != null && Branches.Count() > 0)
            {
                var branch = Branches.Where(br => br.Parent == null).FirstOrDefault();

                if (branch != null)
                    await GetRepodata(branch);
            }
            // Cleared after every reload.
            AutoTaskChecked = false;
        }
        finally
        {
            readSemaphore.Release();
        }

        return packages!;
    }
    /// <summary>
    /// Loads lazily when the list is null, then returns packages ordered by Name, keeping only
    /// names that contain filter (ignoring case) when filter is not blank. Cancellation, a package
    /// that is not an RpmPackage, or any other exception gives an empty list.
    /// </summary>
    public override async Task<IEnumerable<IPackage>> GetPackages(string filter, CancellationToken ct = default)
    {
        try
        {
            if (packages == null)
                await GetAllPackages(ct);

            ct.ThrowIfCancellationRequested();
            var comparison = StringComparison.InvariantCultureIgnoreCase;
            if (packages != null)
            {
                // The cast throws if any entry is not an RpmPackage; the catch below turns that
                // into an empty result.
                var foundItems = packages.Select(p => (RpmPackage)p).ToList();
                ct.ThrowIfCancellationRequested();
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    // Применяем фильтр
                    return foundItems.Where(p => p.Name.Contains(filter, comparison)).OrderBy(p => p.Name);
                }
                else
                {
                    return foundItems.OrderBy(p => p.Name);
                }
            }
        }
        catch
        {

        }
        return new List<RpmPackage>();
    }

    /// <summary>
    /// Same as the filter-only overload, with an optional Path prefix added. Packages store their
    /// branch's FullName as Path, so a path such as "/rpm/el" keeps that branch and its
    /// sub-branches.
    /// </summary>
    public async Task<IEnumerable<RpmPackage>> GetPackages(string filter, string path, CancellationToken ct = default)
    {
        try
        {
            if (packages == null)
                await GetAllPackages(ct);

            ct.ThrowIfCancellationRequested();
            var comparison = StringComparison.InvariantCultureIgnoreCase;
            if (packages != null)
            {
                // When the Empty extension reports the path as empty, no path filter is applied.
                if (@path.Empty())
                {
                    var foundItems = packages.Select(p => (RpmPackage)p).ToList();
                    ct.ThrowIfCancellationRequested();
                    if (!string.IsNullOrWhiteSpace(filter))
                    {
                        // Применяем фильтр
                        return foundItems.Where(p => p.Name.Contains(filter, comparison)).OrderBy(p => p.Name);
                    }
                    else
                    {
                        return foundItems.OrderBy(p => p.Name);
                    }
                }
                else
                {
                    var foundItems = packages.Select(p => (RpmPackage)p).ToList();
                    ct.ThrowIfCancellationRequested();
                    if (!string.IsNullOrWhiteSpace(filter))
                    {
                        // Применяем фильтр
                        return foundItems
                            .Where(p => p.Path.StartsWith(path) && p.Name.Contains(filter, comparison))
                            .OrderBy(p => p.Name);
                    }
                    else
                    {
                        return foundItems.Where(p => p.Path.StartsWith(path))
                            .OrderBy(p => p.Name);
                    }
                }

            }
        }
        catch (Exception)
        {

        }
        return new List<RpmPackage>();
    }

    /// <summary>
    /// Rebuilds and signs the repository index on the SSH host. If that is not possible, it runs a
    /// per-repository script through a separate ssh process. Returns success or the last error or
    /// output text.
    /// </summary>
    private async Task<(bool result, string Message)> UpdateRepo(SshClient sshClient, string fullPackagePath, string host, string username, string password)
    {
        string err = "";
        try
        {
            try
            {
                // Only letters, digits, underscore, dot, slash and hyphen may appear, because the
                // path is spliced into shell commands. Anything else, including an empty or null
                // path, fails without running any command.
                if (!Regex.IsMatch(fullPackagePath ?? "", @"^[A-Za-z0-9_./-]+$"))
                    return (false, "Недопустимый путь к пакетам: " + fullPackagePath);

                string commandKey = "EMPTY";

                string? command;
                // Reads the GPGPASS line from the host's .env file. The first 8 characters, the
                // length of "GPGPASS=", are cut off to leave the passphrase.
                command = "cat /repo/docker/.env | grep GPGPASS";
                using (var cmd = sshClient.CreateCommand(command))
                {
                    try
                    {
                        var result = cmd.Execute();
                        if (cmd.ExitStatus == 0)
                            commandKey = result[8..].TrimUndue();
                    }
                    catch (Exception)
                    {

                    }
                }

                // The "EMPTY" marker remains when the .env read failed or exited non-zero, and in
                // that case the signing step is skipped.
                if (commandKey != "EMPTY")
                {
                    // Inside the "rpm" container, createrepo --update refreshes the metadata, then
                    // gpg writes a detached ASCII-armored signature of repomd.xml. The passphrase
                    // is fed on stdin by yes.
                    command = "docker exec -i rpm bash -c \"createrepo --update " + fullPackagePath + "/ && "
                    + "yes \"" + commandKey + "\" | gpg --batch --passphrase-fd 0 --detach-sign --armor --yes " + fullPackagePath +
                        "/repodata/repomd.xml\"";

                    using (var cmd = sshClient.CreateCommand(command))
                    {
                        try
                        {
                            var result = cmd.Execute();
                            Console.WriteLine(result);
                            if (cmd.ExitStatus == 0)
                                return (true, "");
                        }
                        catch
                        {
                        }
                    }
                }
                // Builds the script name by joining, with no separator, the path segments after
                // the last "rpm" segment. For example, segments repo, rpm, el, 8 give "el8" and
                // the script "/repo/scripts/rpm-el8.sh".
                string sh = "";
                var folders = CommonFunc.SplitAddress(fullPackagePath);
                for (int i = folders.Length - 1; i >= 0; i--)
                {
                    if (folders[i] == "rpm")
                        break;
                    sh = folders[i] + sh;
                }
                sh = "/repo/scripts/rpm-" + sh + ".sh";
                try
                {
                    var address = $"{username}@{host} {sh}";
                    // Runs the script through the system ssh client with a forced terminal (-tt),
                    // passing the password to OrdinaryProcess. A non-zero exit returns the process
                    // output as the error.
                    var res = await OrdinaryProcess.ExecuteAsync("ssh repo update", "ssh", "-tt " + address, (true, true), password);
                    if (res.ExitCode == 0)
                        return (true, "");
                    err = res.Output;
                }
                catch (Exception ex)
                {
                    err = ex.Message;
                }

            }
            catch (Exception ex)
            {
                err = ex.Message;
            }

        }
        catch (Exception ex)
        {
            err = ex.Message;
        }
        return (false, err);
    }

    /// <summary>
    /// Ignores settings of any other type. For rpm settings it applies them, forces a full reload,
    /// then raises the update event.
    /// </summary>
    public override async Task UpdateSettings(RepositorySettings settings, string source, bool force = true)
    {
        if (settings is LinuxRpmRepositorySettings Sett)
        {
            await base.UpdateSettings(Sett, "source", true);

            await Connect("LinRepository.UpdateSettings", true);

            RaiseUpdateNotify(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Loads the XML off the calling thread and handles two root kinds, matched by local name so
    /// namespaces do not matter. A filelists root adds packages to the shared list; a repomd root
    /// collects filelists hrefs. The result is true only if packages were added.
    /// </summary>
    public async Task<(bool result, List<string> filelists)> Parse(string filePath, string packagePath)
    {
        int foundPacketsCount = 0;

        List<string> filelists = new();
        await Task.Run(() =>
        {
            // Загружаем XML-документ
            XDocument xmlDoc = XDocument.Load(filePath);

            // Each package element gives id, name and arch from attributes, and version and
            // release from its version child. Missing values become empty strings.
            if (xmlDoc.Elements().Any(el => el.Name.LocalName == "filelists"))
            {
                foreach (var filelistEl in xmlDoc.Elements().Where(el => el.Name.LocalName == "filelists"))
                {
                    foreach (var packageEl in filelistEl.Elements().Where(el => el.Name.LocalName == "package"))
                    {
                        var versionEl = packageEl.Elements().Where(el => el.Name.LocalName == "version")?.FirstOrDefault();
                        // Filename follows the usual RPM naming: name bash, version 5.1, release
                        // 2.el9 and arch x86_64 give "bash-5.1-2.el9.x86_64.rpm".
                        RpmPackage package = new()
                        {
                            PackageId = packageEl.Attribute("pckgid")?.Value ?? "",
                            Name = packageEl.Attribute("name")?.Value ?? "",
                            Architecture = packageEl.Attribute("arch")?.Value ?? "",
                            Version = versionEl?.Attribute("ver")?.Value ?? "",
                            Release = versionEl?.Attribute("rel")?.Value ?? "",
                            Path = packagePath,
                        };
                        package.Filename = package.Name + "-" + package.Version + "-" + package.Release
                            + "." + package.Architecture + ".rpm";
                        // packages must already be non-null; GetRepodata creates it before any
                        // Parse call.
                        packages!.Add(package);
                        foundPacketsCount++;
                    }
                }
            }
            // Only data elements with type="filelists" are used, and from each one only the href
            // of its first location child.
            if (xmlDoc.Elements().Any(el => el.Name.LocalName == "repomd"))
            {
                foreach (var repomdEl in xmlDoc.Elements().Where(el => el.Name.LocalName == "repomd"))
                {
                    if (repomdEl.Elements().Any(el => el.Name.LocalName == "data" && el.Attribute("type")?.Value == "filelists"))
                    {
                        foreach (var dataEl in repomdEl.Elements().Where(el => el.Name.LocalName == "data" && el.Attribute("type")?.Value == "filelists"))
                        {
                            var locationEl = dataEl?.Elements()?.Where(el => el.Name.LocalName == "location")?.FirstOrDefault();
                            if (locationEl != null)
                            {
                                var filelist = locationEl!.Attribute("href")?.Value;
                                if (!string.IsNullOrEmpty(filelist))
                                    filelists.Add(filelist);
                            }
                        }
                    }
                }
            }
        });
        return (foundPacketsCount > 0, filelists);
    }

    /// <summary>
    /// Appends every descendant's local name to tree depth-first, one per line, indented by three
    /// more spaces for each level.
    /// </summary>
    private void NextTree(XElement element, string offset, ref string tree)
    {
        foreach (var el in element.Elements())
        {
            tree += "\n" + offset + el.Name.LocalName;
            NextTree(el, offset + "   ", ref tree);
        }
    }
}

/// <summary>
/// A package entry built from a filelists record. Path holds the FullName of the branch it was read
/// from, which is what the path filters and RemoveAll compare against.
/// </summary>
public class RpmPackage : IPackage
{
    public uint Installed_Size { get; set; }
    public uint Size { get; set; }
    public string PackageId { get; set; }
    /// <summary>
    /// Parameters are ignored and the same instance is returned.
    /// </summary>
    public IPackage WithParameters(string Parameters)
    {
        return this;
    }

    public string Name { get; set; } = string.Empty;
    public string Version { get; set; } = string.Empty;
    public string Release { get; set; } = string.Empty;
    public string Architecture { get; set; } = string.Empty;

    public IEnumerable<string> Files { get; set; } = Enumerable.Empty<string>();

    public string SHA256 { get; private set; } = string.Empty;
    public string Filename { get; set; } = string.Empty;
    public string Path { get; set; } = "";
}

/// <summary>
/// One folder of the crawled repository. Path is the chain of ancestor names, Address is the URL of
/// the folder, and Children is created only when a child is attached.
/// </summary>
public class RepoBranch
{
    public string Path { get; private set; } = "";
    public string Name { get; private set; } = "";
    public bool IsExpanded { get; set; } = true;
    public RepoBranch(string name, string address, RepoBranch? parent = null)
    {
        this.Name = name;
        this.Parent = parent;
        if (parent != null)
        {
            if (parent.Children == null)
                parent.Children = new List<RepoBranch>();
            parent.Children.Add(this);
            this.Path = parent!.Path + "/" + parent.Name;
            Address = address + "/" + name;
        }
        else
        {
            Address = address;
        }
    }
    public string? Address { get; private set; }
    public string? FullName { get => Path + "/" + Name; }
    public bool Storage { get; set; }
    public bool IsLoaded { get; set; }
    public bool Folder { get; set; }
    public RepoBranch? Parent { get; private set; }
    public List<RepoBranch>? Children { get; private set; }
    /// <summary>
    /// Returns this node (only on the outer call), then its direct children, then each child's
    /// descendants in turn. Each node appears once, because every branch has a single parent.
    /// </summary>
    public List<RepoBranch> GetAll(bool start = true)
    {
        List<RepoBranch> ret = new();
        if (start)
            ret.Add(this);
        if (Children != null && Children.Count() > 0)
        {
            ret.AddRange(Children);
            foreach (var child in Children)
            {
                ret.AddRange(child.GetAll(false));
            }
        }
        return ret;
    }
}
