/*
 * Runs a Blazor page at /console/repository/aptly for managing an Aptly-based Debian repository:
 * it lists local repos and their packages, creates and deletes repos, uploads and deletes .deb
 * packages and republishes them. On start it builds an Aptly client from the current settings held
 * by RepositoryManager and takes a copy of the SSH access data. It then checks SSH reachability by
 * reading /etc/lsb-release, connects to the Aptly API and loads the packages of the first local
 * repo. Every handler works on the state in linRepo (repo list, current local repo, package list)
 * and most of them do nothing while it is null. Uploads either go through the Aptly HTTP API, or
 * are written to a local buffer folder, sent by scp or rsync (or SSH.NET ScpClient) and published
 * by a remote script run over SSH. Events subscribed on LinRepositoryService in OnInitializedAsync
 * are unsubscribed in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using MudBlazor;

using Renci.SshNet;

using Welletec.GARVANEX.RepoSettings;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.LinRepo;
using Welletec.GARVANEX.WinRepo;

using System.Diagnostics;
using System.Net.Http.Headers;
using System.Net;
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components.Forms;

namespace Welletec.GARVANEX.Console.Components
{

    [Route("/console/repository/aptly")]
    public partial class LinuxRepositoryAptly :  ComponentPlus, IDisposable
	{
        /// <summary>
        /// Supplies currentBuf. linRepo and accessData are set only when its repoSettings is
        /// LinuxDebRepositorySettings.
        /// </summary>
        [Inject] private RepositoryManager manager { get; set; } = null;
        [Inject] private IJSRuntime JSRuntime { get; set; } = null;
        /// <summary>
        /// Supplies TmpFolderDeb to the Aptly client and raises the repository-enabled events this
        /// page subscribes to.
        /// </summary>
        [Inject] private LinRepositoryService linRepoSrv { get; set; } = null;
        /// <summary>
        /// Stays null until OnInitializedAsync finds Linux deb settings. Every handler checks it
        /// first, so the page stays inert without those settings.
        /// </summary>
        public Aptly? linRepo { get; set; }
        [Inject] IDialogService DialogService { get; set; } = null;
        /// <summary>
        /// UpdateProcessing is set and rendered before Connect runs, so the busy state shows during
        /// the reconnect. The flag is cleared afterwards even when linRepo is null and nothing ran.
        /// </summary>
        private async Task UpdateRepository()
        {
            if (linRepo != null)
            {
                UpdateProcessing = true;
                await RefreshAsync();
                await Connect();
            }
            UpdateProcessing = false;
            Refresh();
        }
        /// <summary>
        /// The first crumb has only an icon and links to "#". The last crumb is disabled because it
        /// marks the current page.
        /// </summary>
        List<BreadcrumbItem> _items = new List<BreadcrumbItem>
        {
            new BreadcrumbItem("", "#", false, "i-xl i-home-2"),
            new BreadcrumbItem("Настройка репозиториев", "/console/repository"),
            new BreadcrumbItem("Репозиторий APTLY", null, true),
        };
        /// <summary>
        /// Checks the SSH data by logging in with the password and reading /etc/lsb-release.
        /// Validated ends true only if a codename was extracted. It stays null when the data is not
        /// Defined(), and it is false on a connection failure. The request flag decides whether a
        /// connection failure is shown to the user. OnInitializedAsync calls this with the default
        /// false, so failures there are silent.
        /// </summary>
        private void ValidateAccessData(bool request = false)
        {
            if (accessData != null)
            {
                //возможно недоступен сторонний репозиторий - проверим доступность в рантайме
                accessData.Validated = null;
                // Both results are reset before the check, so values from an earlier check cannot
                // survive a failed one.
                accessData.Codename = string.Empty;
                // When this is false, Validated stays null, which RepoManageable treats the same
                // as false.
                if (accessData.Defined())
                {
                    using var sshClient = new SshClient(accessData.Host, accessData.Username, accessData.Password);
                    try
                    {
                        // Connect is synchronous and blocks the caller until SSH.NET connects or
                        // fails. A failure skips straight to the outer catch, which sets Validated
                        // false.
                        sshClient.Connect();
                        string command = "cat /etc/lsb-release";
                        using (var cmd = sshClient.CreateCommand(command))
                        {
                            try
                            {
                                var cmdResult = cmd.Execute();
                                if (cmd.ExitStatus == 0)
                                {
                                    // Output of one line or less leaves Codename empty, so
                                    // Validated becomes false although the host was reachable.
                                    var lines = cmdResult.SplitIntoLines();
                                    if (lines.Length > 1)
                                    {
                                        // Each line is split on '='. For example,
                                        // "DISTRIB_CODENAME=focal" becomes ["DISTRIB_CODENAME",
                                        // "focal"].
                                        var splits = lines
                                                     .Select(c => c.Split('='))
                                                     .ToArray()
                                                     ;
                                        var l = splits
                                                     .FirstOrDefault(c => c[0] == "DISTRIB_CODENAME")
                                                     ;
                                        // The fallback takes the first key that only contains
                                        // CODENAME, such as VERSION_CODENAME. A matching line
                                        // without '=' makes l[1] throw, which the empty inner
                                        // catch swallows, leaving Codename empty.
                                        if (l == null)
                                            l = splits
                                                     .FirstOrDefault(c => c[0].Contains("CODENAME"))
                                                     ;
                                        // Surrounding spaces and double quotes are trimmed and the
                                        // result is lowercased: VERSION_CODENAME="Focal " gives
                                        // "focal".
                                        if (l != null)
                                            accessData.Codename = l[1].Trim(new char[] { ' ', '"' }).ToLower();
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                        command = "";
                        // Only the codename decides the result. Errors from the remote command are
                        // swallowed above, so a reachable host that has no lsb-release file still
                        // ends as false.
                        accessData.Validated = !accessData.Codename.Empty();
                    }
                    catch (Exception e)
                    {
                        accessData.Validated = false;
                        if (request)
                            Snackbar.Add("Не удалось установить соединение c " + accessData.Host + ": " + e.Message, Severity.Error);
                    }
                    // Disconnect runs after both the success and the failure path, and the using
                    // declaration then disposes the client.
                    sshClient.Disconnect();
                }
            }
        }
        private List<DebRepoDistribution> dists { get; set; }
        
        /// <summary>
        /// Called from OnInitializedAsync and UpdateRepository. It stops with an error when the
        /// address is blank or the API cannot be reached. If the repository is not enabled it only
        /// warns and goes on. When local repos exist, it selects the first one and loads its
        /// packages, which replaces any earlier CurrentLocalRepo choice.
        /// </summary>
        private async Task Connect()
        {
            if (linRepo != null)
            {
                if (string.IsNullOrWhiteSpace(linRepo.repoAddress))
                {
                    Snackbar.Add("Не задан адрес репозитория", Severity.Error);
                    return;
                }
                // The string argument is a caller tag that goes to linRepo.Connect together with
                // the address.
                await linRepo.Connect("LinRepositoryApptly.razor.Connect " + linRepo.repoAddress);
                if (!linRepo.ApiEnabled)
                {
                    Snackbar.Add("Не удается подключиться к указанному адресу API: " + linRepo.ApiAddress, Severity.Error);
                    return;
                }
                // Null and false both produce the error here, but processing continues into the
                // repo list below.
                if (linRepo.Enabled.TrueFalseNull() != true)
                    Snackbar.Add("Не удается подключиться к указанному  адресу: " + linRepo.repoAddress, Severity.Error);
                // With no local repos, CurrentLocalRepo is left as it was and no success message
                // appears.
                if (linRepo.localRepos != null && linRepo.localRepos.Count() > 0)
                {
                    linRepo.CurrentLocalRepo = linRepo.localRepos.First();
                    string repoName = linRepo.CurrentLocalRepo.Name;
                    await linRepo.GetRepoPackages(repoName, "LinuxRepo.RAZOR.SetRepositoryPath");
                    Snackbar.Add("Данные обновлены", Severity.Success);
                }
            }
        }
        private bool dense = true;
        private bool hover = true;
        private bool striped = false;
        private bool bordered = false;
        private bool fixed_footer = true;
        private bool fixed_header = true;
        private bool IsLoaded { get; set; } = false;
         
        /// <summary>
        /// This is the package filter text passed to GetAptlyPackages on every render. UploadDEB
        /// and UploadDEB2 overwrite it with words taken from the uploaded file name, joined by '+'.
        /// </summary>
        private string findDEB { get; set; } = "";

        /// <summary>
        /// Takes the values "deb", "script" or "exe", which OnViewRegimChanged sets from the
        /// selected tab.
        /// </summary>
        private string SelectedOption { get; set; } = "deb";
        private bool RepositoryPathVisible { get; set; } = false;
        /// <summary>
        /// Marks a long-running update or upload. UploadDEB and UploadDEB2 clear it in a finally
        /// block, so it is cleared on every path through them, including early returns.
        /// </summary>
        private bool UpdateProcessing { get; set; } = false;

        private string UploadedFileName { get; set; } = "";
        private string UploadWatchInfo { get; set; } = "";
        /// <summary>
        /// Chooses between the HTTP API path and the buffer-plus-scp/rsync path in UploadDEB. The
        /// default false selects the buffer path.
        /// </summary>
        private bool UploadByAPI { get; set; } = false;
        /// <summary>
        /// Tab 0 selects "deb" and loads the repo list lazily if it has not been fetched yet. Tab 1
        /// selects "script" and tab 2 selects "exe". Any other index leaves SelectedOption
        /// unchanged, but the page still re-renders.
        /// </summary>
        public async Task OnViewRegimChanged(int tabIdx)
        {
            if (tabIdx == 0)
            {
                SelectedOption = "deb";
                if(linRepo != null && linRepo.localRepos == null)
                    await linRepo.GetAllRepos();
            }
            else
                if (tabIdx == 1) SelectedOption = "script";
            else
                if (tabIdx == 2) SelectedOption = "exe";
            Refresh();
        }
        // ###########  M T A B L E  #########################################
        private int rowsPerPage { get; set; } = 30;
        /// <summary>
        /// Only Enter and NumpadEnter trigger a re-render. The filter text is already in findDEB,
        /// and GetPackages reads it during that render.
        /// </summary>
        private void Enter(KeyboardEventArgs e)
        {
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                string search = findDEB;
                Refresh();
            }
        }
        private void FilterReset()
        {
            findDEB = string.Empty;
            Refresh();
        }
        /// <summary>
        /// The current repo is set and rendered before the slower package fetch, so the button
        /// highlight changes at once. The list re-renders again once the packages arrive.
        /// </summary>
        private async Task RepoButtonClick(AptlyLocalRepo repo)
        {
            if (linRepo != null)
            {
                linRepo.CurrentLocalRepo = repo;
                string repoName = linRepo.CurrentLocalRepo.Name;
                await RefreshAsync();
                await linRepo.GetRepoPackages(repoName, "LinuxRepo.RAZOR.RepoButtonClick");
                Refresh();
            }
        }
        /// <summary>
        /// A null repo gets a transparent placeholder style. The current repo is recognised by
        /// Name, not by reference, so a re-fetched list still highlights it with the Blue.Lighten4
        /// background.
        /// </summary>
        private string GetRepoButtonStyle(AptlyLocalRepo repo)
        {
            string style = "text-transform:none; width: 100%; height: 1.875rem;";
            if (repo == null)
                return "color: Transparent; background:Transparent; " + style;
            bool current = false;
            if (linRepo != null && linRepo.CurrentLocalRepo != null)
                current = repo.Name == linRepo.CurrentLocalRepo.Name;
            if (current)
            {
                return "text-transform:none; color:var(--mud-palette-info-darken); background:" + MudBlazor.Colors.Blue.Lighten4  + "; " + style;
            }
            else
            {
                return "text-transform:none; color: black; background:Transparent " + style;
            }
        }
        /// <summary>
        /// Returns null while linRepo is null. Otherwise filtering by findDEB is left to
        /// GetAptlyPackages.
        /// </summary>
        private IEnumerable<AptlyPackage>? GetPackages()
        {
            if (linRepo != null)
            {
                return linRepo.GetAptlyPackages(findDEB);
            }
            return null;
        }
        /// <summary>
        /// Reads the GPG key and passphrase from the remote .env over SSH. It republishes only when
        /// both are non-empty. After a successful republish it reloads the repo list. Any other
        /// outcome ends silently.
        /// </summary>
        private async Task RepoDoubleClick(string repoName)
        {
            var res = await GetGPG();
            if (!res.GPGKEY.Empty() && !res.GPGPASS.Empty())
            {
                HttpResponseMessage response = await linRepo.UpdatePublishedRepo(repoName, res.GPGKEY, res.GPGPASS);
                if (response.IsSuccessStatusCode)
                {
                    await linRepo.GetAllRepos();
                    Refresh();
                }
            }

        }
        /// <summary>
        /// As an async void handler its caller cannot await it. It runs only once the repo list is
        /// loaded. The repo is created by running the remote publication script with the new name,
        /// not through the API. The list is then reloaded and the new repo is selected if it
        /// appears.
        /// </summary>
        private async void AddRepo()
        {
            if (linRepo != null)
            {
                if (linRepo.localRepos != null)
                {
                    var parameters = new DialogParameters();
                    parameters.Add("AnyText", "");
                    parameters.Add("Caption", "Наименование репозитория");
                    parameters.Add("ButtonText", "Добавить");
                    parameters.Add("Color", Color.Success);
                    var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Small };
                    var dialog = DialogService.Show<AnyTextDialog>("Добавление репозитория", parameters, options);
                    var result = await dialog.Result;
                    if (!result.Canceled)
                    {
                        string repoName = (string)result.Data;
                        // The duplicate check ignores case, so "Main" is rejected when "main"
                        // already exists.
                        if (linRepo.localRepos.Any(r => r.Name.Equals(repoName, StringComparison.OrdinalIgnoreCase)))
                        {
                            Snackbar.Add("Репозиторий уже существует: " + repoName, Severity.Error);
                        }
                        else
                        {
                            try
                            {
                                using (var sshClient = new SshClient(accessData.Host, accessData.Username, accessData.Password))
                                {
                                    sshClient.Connect();
                                    if (session.Chummy)
                                    {
                                        Snackbar.Add("Ssh-соединение с " + accessData.Host + " установлено", Severity.Normal);
                                    }

                                    // A script failure is logged and shown, but the code still
                                    // goes on to reload the repo list below.
                                    var updateResult = await UpdateRepo(sshClient, repoName);
                                    if (!updateResult.Item1)
                                    {
                                        logger?.LogError("UploadDEB UpdateRepo error: " + updateResult.Item2);
                                        Snackbar.Add("Не удалось добавить репозиторий: " + updateResult.Item2, Severity.Error);
                                    }
                                    sshClient.Disconnect();
                                }
                                // The list is reloaded even when the script failed. The new repo
                                // is then found only if the script actually created it.
                                await linRepo.GetAllRepos();
                                Refresh();
                                // The lookup uses exact, case-sensitive equality, unlike the
                                // case-insensitive duplicate check above.
                                var newRepo = linRepo?.localRepos.ToList().Find(r => r.Name == repoName);
                                if (newRepo != null)
                                {
                                    Snackbar.Add("Репозиторий добавлен: " + repoName, Severity.Info);
                                    // Selecting the new repo goes through the same path as a
                                    // button click, so its empty package list is loaded and
                                    // highlighted.
                                    await RepoButtonClick(newRepo);
                                }
                            }
                            catch (Exception ex)
                            {
                                Snackbar.Add(ex.Message ?? "", Severity.Error);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Asks for confirmation, then deletes through the API. If the deleted repo was the current
        /// one, CurrentLocalRepo is cleared so the page no longer points at it. A 404 gets its own
        /// message, and any other failure shows the response body.
        /// </summary>
        private async void DeleteRepo(AptlyLocalRepo repo)
        {
            if (linRepo != null)
            {
                string repoName = repo.Name;
                var parameters = new DialogParameters();
                parameters.Add("ContentText", "Подтвердите удаление репозитория " + repoName + "?");
                parameters.Add("CancelButtonText", "Нет");
                parameters.Add("OKButtonText", "Подтверждаю");
                parameters.Add("Color", Color.Info);
                var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.ExtraExtraLarge };
                var dialog = DialogService.Show<ConfirmDialog>("Внимание!", parameters, options);
                var result = await dialog.Result;
                if (!result.Canceled)
                {
                    var resp = await linRepo.DeleteRepo(repoName);
                    if (resp.IsSuccessStatusCode)
                    {
                        if (linRepo.CurrentLocalRepo != null && linRepo.CurrentLocalRepo.Name == repoName)
                            linRepo.CurrentLocalRepo = null;
                        await linRepo.GetAllRepos();
                        Snackbar.Add("Репозиторий удален успешно", Severity.Info);
                        Refresh();
                    }
                    else if (resp.StatusCode == HttpStatusCode.NotFound)
                    {
                        Snackbar.Add("Репозиторий не найден: " + repoName, Severity.Error);
                    }
                    else
                    {
                        // The response body is added with AddContent, which Blazor renders as
                        // encoded text. Only the fixed heading goes in as raw markup. Sequence
                        // numbers 0 to 3 stay constant for the render tree diff.
                        string responseDetail = await resp.Content.ReadAsStringAsync();
                        RenderFragment message = builder =>
                        {
                            builder.OpenElement(0, "div");
                            builder.AddMarkupContent(1, "<h3>Что-то не то..</h3>");
                            builder.OpenElement(2, "div");
                            builder.AddContent(3, responseDetail);
                            builder.CloseElement();
                            builder.CloseElement();
                        };
                        Snackbar.Add(message, Severity.Error, config => { config.HideIcon = true; });
                    }
                }
            }
        }
        /// <summary>
        /// Wraps CreateCombinePath using TmpFolder, "copybuf" and the session user name. It returns
        /// (ok, path, error), and an empty path counts as failure.
        /// </summary>
        public async Task<(bool, string, string)> CreateBufferPath()
        {
            var errMsg = "";
            var combinePath = await CommonFunc.CreateCombinePath(linRepo.TmpFolder, "copybuf", session.Username);
            if (combinePath.Item1.Empty())
            {
                return (false, "", "Не удается создать буфферный каталог");
            }
            return (true, combinePath.Item1, errMsg);
        }
        /// <summary>
        /// Path.GetFileName keeps only the last segment of the browser-supplied name, so "a/b.deb"
        /// is written as b.deb directly inside bufferPath. Empty names, "." and ".." are rejected.
        /// FileMode.Create overwrites a file of the same name. A stream longer than bufferSize
        /// makes OpenReadStream throw, and that ends up in errMsg.
        /// </summary>
        public async Task<(bool, string, string)> SaveTmpFile(string bufferPath, IBrowserFile file, long bufferSize)
        {
            var errMsg = "";
            var fileName = Path.GetFileName(file.Name);
            var filePath = Path.Combine(bufferPath, fileName ?? "");
            if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
            {
                return (false, filePath, "Недопустимое имя файла: " + file.Name);
            }
            try
            {
                await using (FileStream fs = new(filePath, FileMode.Create))
                {
                    try
                    {
                        await file.OpenReadStream(bufferSize).CopyToAsync(fs);
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                    }
                }
                // The existence check catches the case where no file was produced at all. A file
                // that exists but is partial is reported through errMsg instead.
                if (!File.Exists(filePath))
                {
                    return (false, filePath, string.IsNullOrEmpty(errMsg) ? "Нераспознанная ошибка" : errMsg);
                }

            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                CommonData.LogErrorPlus("LinuxRepositoryAptly.SaveTmpFile error: " + ex.Message);
                return (false, filePath, errMsg);
            }
            // Success needs an empty errMsg. A copy error after the file was created returns false
            // together with the path of the partial file.
            return (string.IsNullOrEmpty(errMsg), filePath, errMsg);
        }
        /// <summary>
        /// Greps the remote docker .env file for each value separately, so one missing value does
        /// not block the other. Each value stays empty when grep finds nothing, because grep then
        /// exits non-zero. errMsg keeps only the last error raised.
        /// </summary>
        private async Task<(string GPGKEY, string GPGPASS, string errMsg)> GetGPG()
        {
            string errMsg = "";
            string GPGPASS = string.Empty;
            string GPGKEY = string.Empty;
            try
            {
                using var sshClient = new SshClient(accessData.Host, accessData.Username, accessData.Password);
                sshClient.Connect();

                string command = "cat /repo/docker/.env | grep GPGPASS";
                using (var cmd = sshClient.CreateCommand(command))
                {
                    try
                    {
                        string cmdResult = cmd.Execute();
                        if (cmd.ExitStatus == 0)
                        {
                            GPGPASS = cmdResult.Substring(8).TrimUndue(); // "GPGPASS=".Length
                        }
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                    }
                }
                command = "cat /repo/docker/.env | grep GPGKEY";
                using (var cmd = sshClient.CreateCommand(command))
                {
                    try
                    {
                        string cmdResult = cmd.Execute();
                        if (cmd.ExitStatus == 0)
                        {
                            GPGKEY = cmdResult.Substring(7).TrimUndue(); // "GPGKEY=".Length
                        }
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                    }
                }
                sshClient.Disconnect();
            }

            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return (GPGKEY, GPGPASS, errMsg);
        }
        /// <summary>
        /// Uploads the selected .deb files into the current local repo by one of two paths. The API
        /// path pushes each file and then adds them all at once. The buffer path saves the files
        /// locally, transfers them to the repo's upload folder and runs the publication script.
        /// UpdateProcessing and UploadedFileName are reset in the outer finally on every path.
        /// </summary>
        private async Task UploadDEB(IReadOnlyList<IBrowserFile> files)
        {
            var linux = OperatingSystem.IsLinux();
            UploadWatchInfo = "";
            if (linRepo != null)
            {
                if (linRepo.CurrentLocalRepo != null)
                {
                    UpdateProcessing = true;
                    await RefreshAsync();
                    try
                    {
                        int uploadedCnt = 0;
                        string repoName = linRepo.CurrentLocalRepo.Name;
                        // Placeholders in UploadPath are replaced by the repo name. The braced
                        // forms are replaced first so that no braces remain. The bare word
                        // "distribution" anywhere in the path is replaced as well. For example,
                        // "/srv/upload/{distribution}/" with repo "main" gives "/srv/upload/main/"
                        // before WithoutEndSlash is applied.
                        string repoFolder = accessData.UploadPath.
                              Replace("{lsb_release}", repoName).Replace("lsb_release", repoName).
                              Replace("{distribution}", repoName).Replace("distribution", repoName).WithoutEndSlash();
                        // A single Stopwatch is reused. Start resumes it without a reset, so each
                        // watchInfo entry shows the time accumulated since the first Start, not
                        // the duration of that step alone.
                        Stopwatch sw = new();
                        List<string> watchInfo = new List<string>();
                        if (UploadByAPI)
                        {
                            foreach (var file in files)
                            {
                                UploadedFileName = file.Name;
                                // The extra 1024 bytes keep the OpenReadStream size limit from
                                // rejecting a file of exactly file.Size bytes.
                                var maxFileSize = file.Size + 1024;
                                await RefreshAsync();
                                sw.Start();
                                using var content = new MultipartFormDataContent();
                                var fileContent = new StreamContent(file.OpenReadStream(maxFileSize));
                                fileContent.Headers.ContentLength = file.Size;
                                fileContent.Headers.ContentType = new MediaTypeHeaderValue("multipart/form-Data");
                                content.Add(content: fileContent, name: "\"files\"", fileName: file.Name);
                                // The same "nodie" argument goes to UploadToRepo here and to
                                // AddToRepo below, which links the per-file uploads to the single
                                // add step.
                                var response = await linRepo.UploadToRepo(repoName, "nodie", content);
                                if (!response.IsSuccessStatusCode)
                                {
                                    if (response.StatusCode == HttpStatusCode.NotFound)
                                        Snackbar.Add("Репозиторий не найден: " + repoName, Severity.Error);
                                    else
                                        Snackbar.Add("Не удалось предварительно загрузить файл " + file.Name, Severity.Error);
                                }
                                else
                                {
                                    uploadedCnt++;
                                }
                                sw.Stop();
                                watchInfo.Add(file.Name + " add to upload directory: " + CommonFunc.MsecTime(sw.ElapsedMilliseconds));
                            }
                            // AddToRepo runs once for the whole batch, and only if at least one
                            // upload succeeded. It gets an empty file-name argument, whereas
                            // UploadDEB2 passes the file name.
                            if (uploadedCnt > 0)
                            {
                                sw.Start();
                                var response = await linRepo.AddToRepo(repoName, "nodie", "");
                                var responseDetail = await response.Content.ReadFromJsonAsync<AptlyUploadResponse>();
                                if (!response.IsSuccessStatusCode)
                                {
                                    Snackbar.Add("Ошибка загрузки файлов в репозиторий " + repoName + ":" + response.ReasonPhrase, Severity.Error);
                                }
                                sw.Stop();
                                watchInfo.Add("AddToRepo "+repoName+" repo by web-api: " + CommonFunc.MsecTime(sw.ElapsedMilliseconds));
                            }
                        }
                        else
                        {
                            sw.Start();
                            // The buffer folder depends on the session user, so each user's
                            // uploads go into a separate folder under TmpFolder.
                            var combinePath = await CommonFunc.CreateCombinePath(linRepo.TmpFolder, "copybuf", session.Username);
                            if (combinePath.Item1.Empty())
                            {
                                Snackbar.Add("Не удается создать буфферный каталог", Severity.Error);
                                return;
                            }
                            try
                            {
                                foreach (var file in files)
                                {
                                    UploadedFileName = file.Name;
                                    // The first file that fails to save stops the whole upload.
                                    // The outer finally still clears the busy state.
                                    var saveTmp = await SaveTmpFile(combinePath.Item1, file, file.Size + 1024);
                                    if (!saveTmp.Item1)
                                    {
                                        Snackbar.Add(saveTmp.Item3, Severity.Error);
                                        return;
                                    }
                                }
                                if (session.Chummy)
                                {
                                    Snackbar.Add("Пакеты скопированы в буфферный каталог " + combinePath.Item1, Severity.Normal);
                                }

                            }
                            catch (Exception ex)
                            {
                                Snackbar.Add("Не удается скопировать пакеты в буфферный каталог", Severity.Normal);
                                logger?.LogError("Не удается скопировать пакеты в буфферный каталог " + combinePath.Item1);
                            }
                            finally
                            {
                                sw.Stop();
                                watchInfo.Add("Files copy to buffer: " + CommonFunc.MsecTime(sw.ElapsedMilliseconds));
                            }
                            using var sshClient = new SshClient(accessData.Host, accessData.Username, accessData.Password);
                            sshClient.Connect();
                            // The publication script runs here before the transfer and its result
                            // is ignored. It runs again after the transfer when files were sent.
                            await UpdateRepo(sshClient, repoName);
                            if (session.Chummy)
                            {
                                Snackbar.Add("Ssh-соединение с " + accessData.Host + " установлено", Severity.Normal);
                            }
                            // Unix hosts start external scp/rsync processes. Other hosts use
                            // SSH.NET's ScpClient inside this process.
                            if (workSpace.IsUnix)
                            {
                                sw.Start();
                                try
                                {
                                    (int exitStatus, string result) commandResult;
                                    // When both flags are set, scp or rsync is driven through
                                    // expect, which answers the passphrase and password prompts
                                    // itself. Both secrets are inserted into the script wrapped by
                                    // InSingleQuotes.
                                    if (ConsoleCommon.SshNet.Expect && accessData.SshKeyChannel)
                                    {
                                        string args = "";
                                        // Every file in the buffer folder is sent, not just the
                                        // ones from this upload. Each path is wrapped in Tcl
                                        // braces so that spaces do not split it into separate
                                        // words.
                                        string srcFiles = string.Join(" ", Directory.GetFiles(combinePath.Item1).Select(f => "{" + f + "}"));
                                        // The target (it holds the repository name) reaches the script through the
                                        // environment, so the script takes it as one word and never parses it.
                                        string command = $"sudo scp -v {srcFiles} $env(UPLOAD_TARGET)";
                                        if (accessData.UseRsync)
                                            command = $"sudo rsync -amv -s {srcFiles} $env(UPLOAD_TARGET)";
                                        // The expect script has a 5-second timeout. Output
                                        // matching "ermissions denied" or "ry again" exits with
                                        // code 1. Passphrase and password prompts are answered and
                                        // matching continues. At eof the child's exit code is
                                        // collected with wait and returned.
                                        args = "set timeout 5 \\\nspawn " + command + "\\\nexpect { \\\n\\\"ermissions denied\\\" { puts \\\"Incorrect Data\\\"; exit 1} \\\n\\\"ry again\\\" { puts \"Incorrect Data\"; exit 1} \n\\\"passphrase\\\" { send " + accessData.Passphrase.InSingleQuotes() + "\\\n ; exp_continue } \\\n\\\"password\\\" { send " + accessData.Password.InSingleQuotes() + "\\\n ;  exp_continue } \\\neof { \\\nlassign [wait] pid spawn_id os_error actual_exit_code \\\nexit $actual_exit_code \\\n} \\\n} \\\nlassign [wait] pid spawn_id os_error actual_exit_code \\\nexit $actual_exit_code";
                                        // 300000 ms allows the transfer five minutes.
                                        // UPLOAD_TARGET is user@host:repoFolder/, with a trailing
                                        // slash so the files land inside that folder.
                                        commandResult = await OrdinaryProcess.ExecuteAsync("upload file to repo", "expect", "-c \"" + args + "\"", (false, true), "",
                                                300000, "", new Dictionary<string, string> { ["UPLOAD_TARGET"] = $"{accessData.Username}@{accessData.Host}:{repoFolder}/" }, false, null, null);
                                    }
                                    else
                                    {
                                        string command = "scp";
                                        // Here the paths are wrapped in double quotes for the
                                        // command line, and no prompt is answered by this process.
                                        string srcFiles = string.Join(" ", Directory.GetFiles(combinePath.Item1).Select(f => "\"" + f + "\""));
                                        string args = $"-v {srcFiles} \"{accessData.Username}@{accessData.Host}:{repoFolder}/\"";
                                        if (accessData.UseRsync)
                                        {
                                            command = "rsync";
                                            args = $"-amv -s {srcFiles} \"{accessData.Username}@{accessData.Host}:{repoFolder}/\"";
                                        }
                                        commandResult = await OrdinaryProcess.ExecuteAsync("upload file to repo", command, args, (true, true), "",
                                            300000, "", null, false, null, null);
                                    }
                                    if (commandResult.exitStatus == 0)
                                    {
                                        // On success the count is the number of files selected in
                                        // the browser, not the number of files found in the buffer
                                        // folder.
                                        uploadedCnt = files.Count();
                                        if (session.Chummy)
                                        {
                                            Snackbar.Add($"Пакеты({uploadedCnt}) скопированы в папку репозитория {repoFolder}", Severity.Normal);
                                        }
                                    }
                                    else
                                    {
                                        Snackbar.Add("Не удается отправить файлы в репозиторий", Severity.Error);
                                        Snackbar.Add(commandResult.result, Severity.Error);
                                        // This early return disconnects explicitly. The outer
                                        // finally then clears the busy state and re-renders.
                                        if (sshClient.IsConnected)
                                            sshClient.Disconnect();
                                        return;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Snackbar.Add($"Error: {ex.Message}", Severity.Error);
                                    return;
                                }
                                finally
                                {
                                    sw.Stop();
                                    watchInfo.Add("Rsync to " + accessData.Host + ": " + CommonFunc.MsecTime(sw.ElapsedMilliseconds));
                                }
                            }
                            else
                            {
                                // Each buffer file is copied to repoFolder/name in chunks of 8192
                                // bytes. Every file counts as uploaded unless Upload throws, and a
                                // throw ends in the outer catch.
                                ScpClient scp = new(accessData.Host, accessData.Username, accessData.Password);
                                scp.BufferSize = 8192;
                                using (scp)
                                {
                                    scp.Connect();
                                    DirectoryInfo dir = new DirectoryInfo(combinePath.Item1);
                                    var copyFiles = dir.GetFiles();
                                    foreach (var file in copyFiles)
                                    {
                                        UploadedFileName = file.Name;
                                        string filePath = repoFolder + "/" + file.Name;
                                        scp.Upload(file, filePath);
                                        uploadedCnt++;
                                    }
                                    sw.Stop();
                                    watchInfo.Add("scp copy: " + CommonFunc.MsecTime(sw.ElapsedMilliseconds));
                                    scp.Disconnect();

                                }
                            }
                            sshClient.Disconnect();
                        }
                        // This step follows both paths, including the API path. The publication
                        // script runs over a fresh SSH session whenever at least one file went
                        // through.
                        if (uploadedCnt > 0)
                        {
                            sw.Start();
                            using var sshClient = new SshClient(accessData.Host, accessData.Username, accessData.Password);
                            sshClient.Connect();
                            if (session.Chummy)
                            {
                                Snackbar.Add("Ssh-соединение с " + accessData.Host + " установлено", Severity.Normal);
                            }
                            var updateResult = await UpdateRepo(sshClient, repoName);
                            if (!updateResult.Item1)
                            {
                                logger?.LogError("UploadDEB UpdateRepo error: " + updateResult.Item2);
                                Snackbar.Add("Не удалось обновить данные репозитория: " + updateResult.Item2, Severity.Error);
                            }
                            sshClient.Disconnect();
                            sw.Stop();
                            watchInfo.Add("Update " + repoName + " repo by ssh client: " + CommonFunc.MsecTime(sw.ElapsedMilliseconds));
                        }

                        // Each entry holds cumulative elapsed time, as noted where the Stopwatch
                        // is created, and the entries are joined one per line.
                        UploadWatchInfo = string.Join('\n', watchInfo.ToArray());
                        if (uploadedCnt > 0)
                        {
                            await linRepo.GetRepoPackages(repoName, "LinuxRepo.RAZOR.UploadDEB");
                            // The lookahead keeps a word only if it does not appear again later,
                            // so only the last copy of a repeated word survives. Words containing
                            // a digit and the word "deb" are dropped. For example, "lib-a-lib.deb"
                            // yields "a" and "lib". The input is the name of the last file
                            // handled.
                            string[] words = Regex.Matches(UploadedFileName, @"(\w+\b)(?!.*\1\b)", RegexOptions.IgnoreCase).
                                      Cast<Match>().
                                      Select(m => m.Value).
                                      Where(w => w != "deb" && !Regex.IsMatch(w, @"\d")).
                                      ToArray();
                            // The words are joined with '+', so "my-tool-utils.deb" sets the
                            // filter to "my+tool+utils".
                            findDEB = string.Join("+", words);
                            if (session.Chummy)
                            {
                                Snackbar.Add("Обновляем список пакетов. Ищем " + findDEB, Severity.Normal);
                            }
                        }
                        else
                        {
                            if (session.Chummy)
                            {
                                Snackbar.Add("Не обновляем список пакетов", Severity.Normal);
                            }
                        }
                    }

                    catch (Exception ex)
                    {
                        Snackbar.Add("Ошибка: " + ex.Message, Severity.Error);
                    }
                    finally
                    {
                        UpdateProcessing = false;
                        UploadedFileName = "";
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Uploads one file through the API, adds it by name, republishes with an empty key and
        /// passphrase, then sets the package filter from the file name. Any exception is swallowed
        /// by the empty catch. The finally still clears the busy state.
        /// </summary>
        private async Task UploadDEB2(IBrowserFile file)
        {
            if (linRepo != null)
            {
                if (linRepo.CurrentLocalRepo != null)
                {
                    var maxFileSize = file.Size + 1024;
                    string repoName = linRepo.CurrentLocalRepo.Name;
                    try
                    {
                        UpdateProcessing = true;
                        await RefreshAsync();

                        using var content = new MultipartFormDataContent();
                        var fileContent = new StreamContent(file.OpenReadStream(maxFileSize));
                        fileContent.Headers.ContentLength = file.Size;
                        fileContent.Headers.ContentType = new MediaTypeHeaderValue("multipart/form-Data");
                        content.Add(content: fileContent, name: "\"files\"", fileName: file.Name);
                        var response = await linRepo.UploadToRepo(repoName, "nodie", content);
                        if (!response.IsSuccessStatusCode)
                        {
                            if (response.StatusCode == HttpStatusCode.NotFound)
                                Snackbar.Add("Репозиторий не найден: " + repoName, Severity.Success);
                            else
                                Snackbar.Add("Не удалось предварительно загрузить файл", Severity.Normal);
                        }
                        else
                        {
                            response = await linRepo.AddToRepo(repoName, "nodie", file.Name);
                            var responseDetail = await response.Content.ReadFromJsonAsync<AptlyUploadResponse>();
                            if (!response.IsSuccessStatusCode)
                            {
                                // A failed add is only logged. The user sees no message and the
                                // package list is not reloaded.
                                logger?.LogError($"Ошибка при добавлении в репозиторий {linRepo.Name}. StatusCode {(int)response.StatusCode} {(responseDetail != null ? "\nDetail: " + responseDetail.ToString() : "")}");
                            }
                            else
                            {
                                response = await linRepo.UpdatePublishedRepo(repoName, "", "");
                                if (response.IsSuccessStatusCode)
                                {
                                    Snackbar.Add("Пакет добавлен в репозиторий " + repoName, Severity.Info);
                                }
                                else
                                {
                                    Snackbar.Add("Пакет добавлен в репозиторий " + repoName, Severity.Info);
                                }
                                string[] words = Regex.Matches(file.Name, @"(\w+\b)(?!.*\1\b)", RegexOptions.IgnoreCase).
                                                       Cast<Match>().
                                                       Select(m => m.Value).
                                                       Where(w => w != "deb" && !Regex.IsMatch(w, @"\d")).
                                                       ToArray();
                                await linRepo.GetRepoPackages(repoName, "LinuxRepo.RAZOR.UploadDEB");
                                findDEB = string.Join("+", words);
                                Refresh();
                            }
                        }

                    }
                    catch
                    {
                    }
                    finally
                    {
                        UpdateProcessing = false;
                        Refresh();
                    }
                }
            }
        }
        private async Task UpdateRepo(string RepoName)
        {
            string script = accessData.ScriptPath;
            if (!script.Empty())
            {
                script = script.Replace("{lsb_release}", RepoName).Replace("lsb_release", RepoName).Replace("{distribution}", RepoName).Replace("distribution", RepoName);
                string command = $"ssh {accessData.Username}@{accessData.Host} 'bash {script}'";
            }
        }
        /// <summary>
        /// The caller must pass an already connected client. The shell-quoted repo name goes into
        /// the ScriptPath placeholders. The script is checked with test -f and then run with the
        /// arguments "remote", "stable" and the name. It returns (true, "") on exit code 0, and
        /// also on a non-zero exit with empty output. Otherwise it returns (false, message).
        /// </summary>
        private async Task<(bool, string)> UpdateRepo(SshClient sshClient, string RepoName)
        {
            var errMsg = "";
            try
            {
                string script = accessData.ScriptPath;
                if (!script.Empty())
                {
                    string quotedName = ShellQuote(RepoName);
                    // Quoting happens inside the path as well. For example,
                    // "/repo/{distribution}.sh" with repo "main" becomes "/repo/'main'.sh", which
                    // the remote shell reads as /repo/main.sh.
                    script =   script.Replace("{lsb_release}", quotedName).Replace("lsb_release", quotedName).Replace("{distribution}", quotedName).Replace("distribution", quotedName);
                    string command = "test -f " + script + " && echo \"yes\" || echo \"no\"";
                    var cmdResult = RunSShCommand(sshClient, command);
                    // The equality test against "yes" works only because RunSShCommand trims the
                    // trailing newline from the output.
                    bool scriptFound = cmdResult.result == "yes";
                    if (scriptFound)
                    {
                        if (session.Chummy)
                        {
                            Snackbar.Add("Выполняется обновление публикации репозитория", Severity.Normal);
                        }

                        command = $"bash {script} \"remote\" \"stable\" {quotedName}";
                        cmdResult = RunSShCommand(sshClient, command);
                        if (cmdResult.exitStatus == 0)
                        {
                            return (true, "");
                        }
                        else
                        {
                            // A non-zero exit that printed nothing is still treated as success.
                            if (cmdResult.result.Empty())
                            {
                                return (true, "");
                            }
                        }
                        errMsg = cmdResult.result;
                    }
                    else
                    {
                        errMsg = "Скрипт обновления публикации " + script + " не найден";
                    }
                }
                else
                {
                    errMsg = "Скрипт обновления публикации не задан";
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return (false, errMsg);
        }
        /// <summary>
        /// Wraps the value in single quotes and turns each embedded quote into '\''. For example,
        /// it's becomes 'it'\''s', and null becomes ''.
        /// </summary>
        private static string ShellQuote(string value)
        {
            return "'" + (value ?? "").Replace("'", "'\\''") + "'";
        }
        /// <summary>
        /// The key identifies the package to delete from the current local repo. The handler asks
        /// for confirmation, deletes through the API and reloads the package list only on success.
        /// Like the other async void handlers, its caller cannot await it.
        /// </summary>
        private async void DeleteDEB(string key)
        {
            if (linRepo != null)
            {
                if (linRepo.CurrentLocalRepo != null)
                {
                    string repoName = linRepo.CurrentLocalRepo.Name;

                    var parameters = new DialogParameters();
                    parameters.Add("ContentText", $"Подтвердите удаление пакета из репозитория {repoName}?");
                    parameters.Add("CancelButtonText", "Нет");
                    parameters.Add("OKButtonText", "Подтверждаю");
                    parameters.Add("Color", Color.Info);
                    var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.ExtraExtraLarge };
                    var dialog = DialogService.Show<ConfirmDialog>("Внимание!", parameters, options);
                    var result = await dialog.Result;

                    if (!result.Canceled)
                    {
                        var resp = await linRepo.DeleteDEB(repoName, key);
                        if (resp.IsSuccessStatusCode)
                        {
                            await linRepo.GetRepoPackages(repoName, "LinuxRepo.RAZOR.DeleteDEB");
                            Refresh();
                            Snackbar.Add("Пакет удален успешно", Severity.Info);

                        }
                        else
                        {
                            Snackbar.Add("Не удается удалить пакет..", Severity.Error);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// All three conditions must hold: SSH validation passed, the user is not read-only, and
        /// the repository is enabled. A Validated value of null counts as not manageable.
        /// </summary>
        private bool RepoManageable()
        {
            return accessData.Validated.TrueFalseNull()==true && !session.user.ReaderOnly &&
                    linRepo?.Enabled.TrueFalseNull() == true;
        }
        #region Validations
        /// <summary>
        /// ValidateAccessData writes Validated and Codename on this object. Host, Username,
        /// Password, Passphrase, UploadPath, ScriptPath, UseRsync and SshKeyChannel drive every
        /// SSH, scp and rsync step.
        /// </summary>
        private SshRepoAccessData accessData { get; set; }

        #endregion

        #region Service overrides
        /// <summary>
        /// Steps run in this order: logger, first render, a 100 ms delay, building linRepo from the
        /// settings, a synchronous SSH check, API connect, then event subscription. IsLoaded is set
        /// only once all of them have finished.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            logger = loggerFactory?.CreateLogger<LinuxRepository>();
            Refresh();
            await Task.Delay(100);
            if (manager.currentBuf != null)
            {
                if (manager.currentBuf.repoSettings is LinuxDebRepositorySettings settings)
                {
                    // Each page instance builds its own Aptly client, using the service's
                    // TmpFolderDeb as its temporary folder.
                    linRepo = new Aptly(settings,loggerFactory, linRepoSrv.TmpFolderDeb);
                    accessData = settings.ManageAccessData.Copy();
                }
            }
            ValidateAccessData();
            await Connect();
            if (linRepoSrv != null)
            {
                linRepoSrv.RepoEnabledChangedNotify += OnRepoEnabledUpdate;
                linRepoSrv.RepoEnabledDefinedNotify += OnRepoEnabledDefined;
            }
            IsLoaded = true;
            Refresh();
            base.OnInitialized();
        }
        /// <summary>
        /// Removing the handlers stops the long-lived service from calling back into this component
        /// after it is disposed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (linRepoSrv != null)
            {
                linRepoSrv.RepoEnabledChangedNotify -= OnRepoEnabledUpdate;
                linRepoSrv.RepoEnabledDefinedNotify -= OnRepoEnabledDefined;
            }
        }
        #endregion
        /// <summary>
        /// A message is shown only for a REPO_ENABLED_CHANGED event about this repository's Id that
        /// carries a value. Every event still causes a re-render.
        /// </summary>
        private void OnRepoEnabledUpdate(object sender, EventArgs eArgs)
        {
            if (eArgs is ConsoleCommon.DataEventArgs args &&
                args.InternalEvent == ConsoleCommon.INTERNAL_EVENT.REPO_ENABLED_CHANGED &&
                args.EventData is Repository repo)
            {
                if (linRepo != null && repo.Id == linRepo.Id &&
                    repo.Enabled.HasValue)
                {
                    Snackbar.Add("Репозиторий " + repo.Name + " теперь " + (repo.Enabled.TrueFalseNull() == true ? "доступен" : "недоступен"), Severity.Warning);
                }
            }
            Refresh();
        }
        private void OnRepoEnabledDefined(object sender, EventArgs eArgs)
        {
            Refresh();
        }
        (int exitStatus, string result, string err) RunSShCommand(SshClient sshClient, string command)
        {
            // Trims CR, LF and tab from both ends of the output. A null ExitStatus is reported as
            // -1. An exception returns -1 with its message in err. Every command is logged at
            // warning level together with its text and output.
            using (var cmd = sshClient.CreateCommand(command))
            {
                try
                {
                    string cmdResult = cmd.Execute().Trim(new char[] { '\r', '\n', '\t' });
                    logger?.LogWarning($"SSH: command {command} exitCode {cmd.ExitStatus} result {cmd.Result} error {cmd.Error}");
                    return (cmd.ExitStatus ?? -1, cmdResult, cmd.Error);
                }
                catch (Exception ex)
                {
                    return (-1, "", ex.Message);
                }
            }
        }
    }
}
