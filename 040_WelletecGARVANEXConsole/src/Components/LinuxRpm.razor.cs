/*
 * Blazor page that shows an RPM repository's branch tree and the packages in the selected branch,
 * with search, upload of an .rpm file and removal of a package on the repository host. On init it
 * builds a LinRpmRepository from the LinuxRpmRepositorySettings in RepositoryManager's current
 * buffer and copies its SSH access data. It then probes the host for a distribution codename and
 * loads the branch structure and package list. Upload (SCP) and removal (SSH rm) both end with
 * UpdateRepo, which regenerates the metadata, and then re-read repodata and packages. Package
 * reads share _readDataCts, and each new unscoped read cancels and replaces it. The markup is
 * built by hand in C# from many small Render methods using MudBlazor components.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.RepoSettings;
using Blazored.LocalStorage;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.Extensions.Logging;

using MudBlazor;
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Components
{
    /// <summary>
    /// The class is reachable at this route and implements IDisposable so that Dispose can cancel
    /// pending reads and detach from the service events.
    /// </summary>
    [Route("/console/repository/linuxrpm")]
    public class LinuxRpmRepository : ComponentPlus,IDisposable
    {
        /// <summary>
        /// Supplies TmpFolderRpm for the repository object and raises the enabled-changed and
        /// enabled-defined events this page listens to.
        /// </summary>
        [Inject]
        LinRepositoryService linRepoSrv { get; set; } = null!;
        /// <summary>
        /// Holds the settings buffer (currentBuf) that init reads to build linRepo; the buffer must
        /// already hold RPM settings when this page opens.
        /// </summary>
        [Inject]
        RepositoryManager manager { get; set; } = null!;
        [Inject]
        NavigationManager navigator { get; set; } = null!;
        [Inject]
        IDialogService DialogService { get; set; } = null!;
        /// <summary>
        /// Stays null unless init finds LinuxRpmRepositorySettings; most handlers check it and do
        /// nothing while it is null.
        /// </summary>
        LinRepo.LinRpmRepository? linRepo { get;set; }
        /// <summary>
        /// Returns null for any package that is not an RpmPackage, because it uses an 'as' cast.
        /// </summary>
        LinRepo.RpmPackage? Rpm(LinRepo.IPackage package)=>package as LinRepo.RpmPackage;

        /// <summary>
        /// Copy of the settings' ManageAccessData taken at init. ValidateAccessData writes
        /// Validated and Codename on it, and upload, removal and UpdateRepo take host, user name
        /// and password from it.
        /// </summary>
        SshRepoAccessData? accessData { get;set; }
        /// <summary>
        /// While false, RenderGridContent shows the Reload placeholder instead of the repository
        /// content; init sets it only after Connect returns.
        /// </summary>
        bool IsLoaded { get; set; } = false;

        /// <summary>
        /// True only while Connect runs; RenderHeaderContent then shows a spinner in place of the
        /// refresh button.
        /// </summary>
        bool  UpdateProcessing { get; set; } = false;

        /// <summary>
        /// Search text bound to the search field; it is passed to linRepo.GetPackages together with
        /// the current folder's FullName.
        /// </summary>
        string findRPM { get; set; } = "";
        /// <summary>
        /// Shared by package and structure reads: GetPackages without a token and Connect both
        /// cancel it and put a new source in its place, and Dispose cancels it.
        /// </summary>
        private CancellationTokenSource _readDataCts { get; set; } = new CancellationTokenSource();

        /// <summary>
        /// SVG path markup constants passed as icon parameters to MudIcon, MudFab and
        /// MudIconButton.
        /// </summary>
        private const string LinuxIcon = "<path d=\"M20.812 18.664c-1.164-.328-.834-1.798-1.333-2.557.354-1.35.093-2.796-.664-3.963-.775-1.415-1.801-2.672-2.65-4.037-.616-1.506-.105-3.221-.738-4.734-.413-1.499-1.943-2.55-3.491-2.361-1.292.083-2.72.825-2.96 2.21-.413 1.763.289 3.581-.102 5.344-.816 1.243-1.926 2.332-2.337 3.804-.243 1.07-.977 1.995-1.042 3.094.05.88-.9 1.776-1.844 1.841-1.283.149-.72 1.468-.735 2.276-.677.992-.085 2.123 1.11 2.125 1.22.097 2.357.536 3.498.94 1.055.6 2.007-.093 2.759-.627 1.445-.267 2.943-.307 4.38.028.501 1.198 2.254 1.23 3.011.277 1.018-.918 2.38-1.33 3.44-2.173.474-.444.315-1.271-.302-1.487zm-10.854-.098c-.393-.986-1.51-1.383-2.196-2.14-.855-.918-.477-2.394.054-3.387.607-1.028.685-2.314 1.483-3.238.462-.392.237-1.973.932-1.078 1.068.913 2.176-.328 3.159-.742.801-.13.914 1.422 1.36 2.047.706 1.76 1.685 3.582 1.337 5.542.05.733-1.35.312-1.057 1.38.01 1.019.073 2.114-1.027 2.606-1.09.809-2.534.813-3.829.719l-.686-.785a.843.843 0 0 0 .47-.924zm.87-12.94c.001-.437-.883-1.369-1.25-.473.17-1.385 1.558-.578 1.25.473zm2.719.333c.545-1.303-1.626-1.676-1.403-.225-.746-1.004 1.122-2.34 1.524-.885.12.364.083.783-.121 1.11zm-.35 1.177c-.745.288-1.55 1.38-2.373.893-.59-.291-1.07-.842-.21-1.173.72-.954 1.81-.088 2.582.28zm2.592 13.443c.274-1.106.401-2.246.256-3.38.015-.093.259 1.416 1.043 1.2.732.043 1.529-.286 1.877-.961-.19 1.021.726 1.637 1.336 2.107-.986.63-2.16.993-2.96 1.891-.793.98-1.891.271-1.552-.857zM3.88 18.706c-.183-1.083 1.851-.386 1.93-1.598.56-1.142 1.408.777 1.752 1.284.406.943 1.34 1.594 1.587 2.59-.1 1.258-1.513.847-2.269.462-.945-.492-2.012-.57-3.036-.79-.471-.403.43-1.353.036-1.948z\"/>";
        private const string RefreshIcon = "<path d=\"M.01 0h24v24h-24V0z\" fill=\"none\"/><path d=\"M12 4V1L8 5l4 4V6c3.31 0 6 2.69 6 6 0 1.01-.25 1.97-.7 2.8l1.46 1.46C19.54 15.03 20 13.57 20 12c0-4.42-3.58-8-8-8zm0 14c-3.31 0-6-2.69-6-6 0-1.01.25-1.97.7-2.8L5.24 7.74C4.46 8.97 4 10.43 4 12c0 4.42 3.58 8 8 8v3l4-4-4-4v3z\"/>";
        private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
        private const string CloseIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";
        private const string UploadIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16h6v-6h4l-7-7-7 7h4zm-4 2h14v2H5z\"/>";
        /// <summary>
        /// Style block emitted after the container; it sets the active tab and slider colours from
        /// MudBlazor palette CSS variables.
        /// </summary>
        private const string TabStyle = "<style>\n    .mud-tab.mud-tab-active {\n        color: var(--mud-palette-text-primary);\n        background: var(--mud-palette-info-hover);\n    }\n\n    .mud-tab-slider {\n        position: absolute;\n        background: var(--mud-palette-info);\n    }\n\n    .mud-tab.mud-tab-active:hover {\n        background-color: var(--mud-palette-info-hover);\n    }\n\n</style>";

        /// <summary>
        /// Order matters here: render the placeholder, read settings, validate SSH access, load
        /// data, then flip IsLoaded and subscribe to service events.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            logger=loggerFactory?.CreateLogger<RepoSettings.Repository>();
            // IsLoaded is still false at this point, so this render shows the Reload placeholder.
            Refresh();
          
            await Task.Delay(100);
            // If there is no current buffer, or it holds another settings type, linRepo and
            // accessData stay null and Connect below returns at once.
            if (manager.currentBuf!=null && manager.currentBuf.repoSettings is LinuxRpmRepositorySettings settings)
            {
                linRepo=new LinRepo.LinRpmRepository(settings, loggerFactory, linRepoSrv.TmpFolderRpm);
                accessData=settings.ManageAccessData.Copy();
            }
            // Called with request=false, so a failed SSH connection only sets Validated to false
            // and shows no snackbar.
            ValidateAccessData();
           
            // Not forced: the branch structure is loaded only when linRepo reports that no data is
            // provided yet; packages are read either way.
            await Connect();
            IsLoaded= true;
            Refresh();
            if (linRepoSrv != null)
            {
                // Both handlers only re-render (the first may also warn); Dispose removes them
                // with the same method references.
                linRepoSrv.RepoEnabledChangedNotify += OnRepoEnabledUpdate;
                linRepoSrv.RepoEnabledDefinedNotify += OnRepoEnabledDefined;
            }
            base.OnInitialized();
        }
        /// <summary>
        /// Breadcrumb trail: a home icon, a link to the repository settings page, and the current
        /// page marked disabled.
        /// </summary>
        List<BreadcrumbItem> _items = new List<BreadcrumbItem>() {  new BreadcrumbItem("","#",false,"i-xl i-home-2"),
                                                                            new BreadcrumbItem("Настройка репозиториев", "/console/repository"),
                                                                            new BreadcrumbItem("RPM-Репозиторий Linux", null, true),
                                                                        };
        private bool dense = true;
        private bool hover = true;
        private bool striped = false;
        private bool bordered = false;
        private bool fixed_footer =true;
        private bool fixed_header = true;
        /// <summary>
        /// Two-way state for the table's page size; the table's RowsPerPageChanged writes it back
        /// so the choice survives re-renders.
        /// </summary>
        int rowsPerPage { get; set; } = 30;
        /// <summary>
        /// Cancels any pending read before disposing its source. It also unsubscribes from the
        /// service so that later events do not reach this disposed component.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _readDataCts?.Cancel();
            _readDataCts?.Dispose();
            if (linRepoSrv != null)
            {
                linRepoSrv.RepoEnabledChangedNotify -= OnRepoEnabledUpdate;
                linRepoSrv.RepoEnabledDefinedNotify -= OnRepoEnabledDefined;
            }
        }
        /// <summary>
        /// Uses the physical key code, so both the main and the numpad Enter keys run the search.
        /// Other keys only change findRPM through ValueChanged and start no read.
        /// </summary>
        private async Task Enter(KeyboardEventArgs e)
        {
           
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                await GetPackages();
                Refresh();
            }
        }
        /// <summary>
        /// Clears the filter and reloads the full package list of the current folder.
        /// </summary>
        private async Task FilterReset()
        {
            findRPM = string.Empty;
            await GetPackages();
            Refresh();
            
        }
      
        /// <summary>
        /// Refresh button handler: Connect(true) re-reads the whole structure even when data is
        /// already present, which also resets the current folder to the first root.
        /// </summary>
        private async Task UpdateRepository()
        {
            if (linRepo != null)
            {
                await Connect(true);
            }
        }
       
        /// <summary>
        /// Root branches are those with a null Parent. Branches must be non-null, which
        /// RenderFolderTree checks before calling this.
        /// </summary>
        IEnumerable<LinRepo.RepoBranch> GetParentFolder() => linRepo!.Branches!.Where(v => v.Parent == null);

        List<TreeItemData<LinRepo.RepoBranch>> GetParentFolderTree() => GetTree(GetParentFolder());
        /// <summary>
        /// Children are found by string match: a branch belongs under a folder when its Path equals
        /// that folder's FullName, so the tree is a flat list linked by names.
        /// </summary>
        IEnumerable<LinRepo.RepoBranch> GetSubFolders(LinRepo.RepoBranch folder) => linRepo!.Branches!.Where(v => v.Path == folder.FullName);

        List<TreeItemData<LinRepo.RepoBranch>> GetSubFoldersTree(LinRepo.RepoBranch folder) => GetTree(GetSubFolders(folder));

        /// <summary>
        /// Wraps each branch in a TreeItemData with only Value set. Children are not attached here;
        /// RenderFolderItem asks GetSubFoldersTree for them on each render.
        /// </summary>
        List<TreeItemData<LinRepo.RepoBranch>> GetTree(IEnumerable<LinRepo.RepoBranch> items)
        {
            var treeItemData = new List<TreeItemData<LinRepo.RepoBranch>>();
            foreach (var item in items)
            {
                treeItemData.Add(new TreeItemData<LinRepo.RepoBranch>() { Value = item });
            }
            return treeItemData;
        }

        /// <summary>
        /// Selected branch. Its FullName scopes GetPackages and forms the upload target path, and
        /// upload is enabled only when it is set and its Storage flag is true.
        /// </summary>
        LinRepo.RepoBranch? CurrentFolder { get; set; } 
        /// <summary>
        /// Switches the selected folder and reloads its packages. The branch's IsLoaded flag drives
        /// the spinner in its tree item and is cleared afterwards whether or not a reload happened.
        /// A null argument only re-renders.
        /// </summary>
        private async Task SetCurrentFolder(LinRepo.RepoBranch? cur, bool force=false)
        {
            if (cur != null)
            {
                // Reloads only when no folder is selected, when the FullName differs from the
                // current one, or when force is set. Clicking the already selected folder
                // therefore does no read; Connect passes force so a rebuilt structure always
                // reloads.
                if ((CurrentFolder == null || (CurrentFolder != null && cur.FullName != CurrentFolder.FullName))|| force)
                {
                    CurrentFolder = cur;
                    cur.IsLoaded = true;
                    // Renders first so the branch spinner appears before the package read starts.
                    await RefreshAsync();
                    await GetPackages();
                }
                cur.IsLoaded = false;
            }
            Refresh();
        }
        /// <summary>
        /// Compares by FullName rather than by reference, so another instance with the same full
        /// name also counts as current; the tree uses this for the item colour.
        /// </summary>
        bool IsCurrentFolder(LinRepo.RepoBranch folder)
        {
            if (CurrentFolder == null) return false;
           return folder.FullName.Equals(CurrentFolder.FullName);
        }
        LinRepo.RepoBranch? HighlightItem = null;
        /// <summary>
        /// With highlight=true the item becomes HighlightItem. With false it is cleared only if
        /// this same item is the one highlighted, so leaving an older item does not clear a newer
        /// highlight.
        /// </summary>
        private async Task Highlight(LinRepo.RepoBranch item,bool highlight=true)
        {
            try
            {
                if (highlight)
                {
                    HighlightItem = item;
                }
                else
                {
                    if (HighlightItem != null)
                    {
                        if(HighlightItem.Equals(item))HighlightItem= null;
                    }
                }
               
            }
            catch 
            {

            }
            Refresh();
        }
        /// <summary>
        /// True during an upload; it disables the upload control and shows a spinner beside it, and
        /// the upload's finally block resets it.
        /// </summary>
        bool Updated { get; set; } = false;
        /// <summary>
        /// Saves the browser file under TmpFolder/copy/&lt;session user&gt;. ok is true only when
        /// the file exists afterwards and the copy did not throw; otherwise errorMessage carries
        /// the exception text.
        /// </summary>
        public async Task<(bool ok, string filepath, string errorMessage)> SaveTmpFile(IBrowserFile file, long bufferSize)
        {
            string errMsg = "";
            string filePath = "";

            // The temporary folder is per session user under linRepo.TmpFolder/copy; an empty
            // combined path means the folder could not be made, and nothing is written.
            var combinePath = await CommonFunc.CreateCombinePath(new string[] { linRepo!.TmpFolder, "copy", session.Username });
            if (combinePath.combined.Empty())
            {
                return (false, filePath, "Не удается создать буфферный каталог");
            }
            // Path.GetFileName drops any directory part of the browser-supplied name, so the copy
            // lands directly in the user's folder.
            filePath = Path.Combine(combinePath.combined, Path.GetFileName(file.Name));
            try
            {
                // FileMode.Create overwrites an earlier copy of the same name from this user.
                await using (FileStream fs = new(filePath, FileMode.Create))
                {
                    try
                    {
                        // The argument is the largest size the stream will allow; a larger file
                        // makes the read throw, which is caught here and recorded in errMsg.
                        await file.OpenReadStream(bufferSize).CopyToAsync(fs);
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                    }
                }
                // A failed copy can still leave a partial file, so existence alone is not success.
                // For example, an interrupted copy leaves the file with a non-empty errMsg and
                // returns (false, path, message).
                if (!File.Exists(filePath))
                {
                    return (false,filePath, string.IsNullOrEmpty(errMsg) ? "Нераспознанная ошибка" : errMsg);
                }
                return (string.IsNullOrEmpty(errMsg),filePath, errMsg);



            }
            catch (Exception ex)
            {
                // Reached when the file itself cannot be opened or created; the error is logged
                // and returned.
                errMsg = ex.Message;
                CommonData.LogErrorPlus("LinuxRpmRepository.SaveTmpFile error: "+ex.Message);
            }

            return (false,filePath, errMsg);
        }

       

        /// <summary>
        /// Does nothing unless a repository and a current folder exist. Flow: save the browser file
        /// locally, copy it over SCP into the current branch's folder on the host, regenerate
        /// metadata over SSH, then re-read repodata and packages.
        /// </summary>
        private async Task UploadRPM(IBrowserFile file)
        {
            if (linRepo != null)
            {
                if (CurrentFolder != null)
                {
                    try
                    {
                        // The limit is the file's own size plus 1024 bytes, so OpenReadStream does
                        // not reject the file being uploaded.
                        long maxFileSize = file.Size + 1024;
                        Updated = true;
                        // Renders before the copy so the spinner and the disabled state show
                        // during the transfer.
                        await RefreshAsync();
                        var saveTmp = await SaveTmpFile(file, maxFileSize);
                        if (!saveTmp.ok)
                        {

                            Snackbar.Add(saveTmp.errorMessage, Severity.Error);
                            // The return still runs the finally block, so Updated is reset and the
                            // page re-renders.
                            return;
                        }
                        #region upload
                        // Fixed root of the repository tree on the host; branch FullNames are
                        // appended to it.
                        string repoFolder = "/repo/www/welletec/stable/rpm";
                        // If the branch name starts with the same segment the root ends with, that
                        // segment is dropped from the root so it is not doubled. For example, root
                        // ".../stable/rpm" with FullName "/rpm/el9" becomes ".../stable" and joins
                        // to ".../stable/rpm/el9", not ".../rpm/rpm/el9".
                        if (CommonFunc.LastSegment(repoFolder, "/") == CommonFunc.FirstSegment(CurrentFolder.FullName, "/"))
                        {
                            var ardArray = CommonFunc.SplitAddress(repoFolder);
                            var removeIndex = ardArray.Length - 1;
                            ardArray = ardArray.Where((val, idx) => idx != removeIndex).ToArray();
                            // The remaining segments are rejoined with a leading slash.
                            repoFolder = "/" + string.Join("/", ardArray);
                        }
                        try
                        {
                            // Password authentication with the copied access data; the target is
                            // root + FullName + "/" + the bare file name.
                            using (ScpClient scp = new ScpClient(accessData!.Host!, accessData.Username!, accessData.Password!))
                            {
                                scp.Connect();
                                scp.Upload(new FileInfo(saveTmp.filepath), repoFolder + CurrentFolder.FullName + "/" + Path.GetFileName(file.Name));
                                scp.Disconnect();
                            }

                            // A separate SSH connection for the metadata rebuild of the same
                            // folder that the file was copied into.
                            using (SshClient sshClient = new SshClient(accessData!.Host!, accessData.Username!, accessData.Password!))
                            {
                                sshClient.Connect();
                                var updateResult = await UpdateRepo(sshClient, repoFolder + CurrentFolder!.FullName);
                                // A failed metadata rebuild is reported, but the copied file stays
                                // on the host and the page still re-reads data.
                                if (!updateResult.ok)
                                {
                                    logger?.LogError("UploadRPM UpdateRepo error: " + updateResult.errMsg);
                                    Snackbar.Add("Не удалось обновить данные репозитория: " + updateResult.errMsg, Severity.Error);
                                }
                                sshClient.Disconnect();
                            }

                            // Re-reads the branch metadata before listing, so the new package
                            // appears in the table.
                            await linRepo.GetRepodata(CurrentFolder);
                            await GetPackages();
                        }
                        catch (Exception ex)
                        {
                            // Transfer or connection errors are reported with the temp file path
                            // and the host.
                            logger?.LogError($"UploadRPM {saveTmp.filepath} to {accessData!.Host} error:{ex.Message}");
                            Snackbar.Add($"Ошибка загрузки {saveTmp.filepath} на {accessData!.Host}:{ex.Message}", Severity.Error);

                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        Snackbar.Add("Ошибка: " + ex.Message, Severity.Error);

                    }
                    finally
                    {
                        // Runs after success, after a caught error and after the early return.
                        Updated = false;
                        Refresh();
                    }

                }
            }


        }
        /// <summary>
        /// Deletes the package file from its folder on the host, rebuilds that folder's metadata,
        /// then refreshes the current folder's data. The delete button calls it with the row's
        /// package.
        /// </summary>
        private async Task RemoveRPM(LinRepo.RpmPackage? package)
        {
            if (linRepo != null)
            {
                try
                {
                    string repoFolder = "/repo/www/welletec/stable/rpm";
                    // Same root-trimming rule as upload, applied to the package's Path instead of
                    // the current folder.
                    if (CommonFunc.LastSegment(repoFolder, "/") == CommonFunc.FirstSegment(package!.Path, "/"))
                    {
                        var ardArray = CommonFunc.SplitAddress(repoFolder);
                        var removeIndex = ardArray.Length - 1;
                        ardArray = ardArray.Where((val, idx) => idx != removeIndex).ToArray();
                        repoFolder = "/" + string.Join("/", ardArray);
                    }
                    // Folder on the host that holds the package file; it is also the folder whose
                    // metadata is rebuilt.
                    var filePath = repoFolder + package.Path;
                    try
                    {
                        using (SshClient sshClient = new SshClient(accessData!.Host!, accessData.Username!, accessData.Password!))
                        {
                            sshClient.Connect();
                            // The full file path is shell-quoted as one argument to rm. The
                            // metadata update follows whatever rm returns.
                            string command = "rm " + ShellQuote(filePath + "/" + package!.Filename);
                            using (var sshCommand = sshClient.CreateCommand(command))
                            {
                                var cmdResult = sshCommand.Execute();
                            }
                            var updateResult = await UpdateRepo(sshClient, filePath);
                            if (!updateResult.ok)
                            {
                                logger?.LogError("RemoveRpm UpdateRepo error: " + updateResult.errMsg);
                                Snackbar.Add("Не удалось обновить данные репозитория: " + updateResult.errMsg, Severity.Error);
                            }
                        }

                        // Refreshes the current folder's data, which is where the table's packages
                        // were listed.
                        await linRepo.GetRepodata(CurrentFolder);
                        await GetPackages();
                    }
                    catch (Exception ex)
                    {
                        logger?.LogError("RemoveRpm error: " + ex.Message);
                        Snackbar.Add(ex.Message ?? "", Severity.Error);
                    }

                }
                catch (Exception ex)
                {
                    Snackbar.Add(ex.Message!, Severity.Error);
                }
                finally
                {
                    Updated = false;
                    Refresh();
                }



            }
        }

        /// <summary>
        /// Wraps the value in single quotes and turns each inner quote into '\'' (close, escaped
        /// quote, reopen), so the shell sees one literal word. For example, a'b becomes 'a'\''b'.
        /// </summary>
        private static string ShellQuote(string value) => "'" + value.Replace("'", "'\\''") + "'";

        /// <summary>
        /// Rebuilds repository metadata for one folder in two ways. First it tries createrepo plus
        /// a GPG signature inside a container, using a passphrase read from the host's .env file.
        /// If that cannot run or fails, it falls back to a per-folder script started through an
        /// external ssh process. It returns (true, "") on the first success.
        /// </summary>
        private async Task<(bool ok, string errMsg)> UpdateRepo(SshClient sshClient, string fullPackagePath)
        {
            string errMsg = "";
            try
            {
                // Marker meaning "no passphrase read"; while it holds, the container step is
                // skipped.
                string GPGPASS = "EMPTY";

                // grep exits non-zero when no GPGPASS line exists, which leaves the marker in
                // place.
                string command = "cat /repo/docker/.env | grep GPGPASS";
                using (var sshCommand = sshClient.CreateCommand(command))
                {
                    try
                    {
                        var cmdResult = sshCommand.Execute();
                        if (sshCommand.ExitStatus == 0)
                        {
                            // Substring(8) drops the 8-character "GPGPASS=" prefix. Output shorter
                            // than that throws and is swallowed by the catch, which also leaves
                            // the marker.
                            GPGPASS = cmdResult.Substring(8).TrimUndue();
                        }

                    }
                    catch (Exception ex)
                    {

                    }
                }

                if (GPGPASS != "EMPTY")
                {
                    // createrepo --update refreshes the folder's metadata. yes repeats the
                    // passphrase into gpg, which reads it from descriptor 0 in batch mode and
                    // writes an armored detached signature next to repomd.xml, overwriting any old
                    // one (--yes).
                    string innerCommand = $"createrepo --update {ShellQuote(fullPackagePath + "/")} && yes {ShellQuote(GPGPASS)} | gpg --batch --passphrase-fd 0 --detach-sign --armor --yes {ShellQuote(fullPackagePath + "/repodata/repomd.xml")}";
                    // The whole inner command is quoted again as one argument for bash -c inside
                    // the container named rpm, so its already quoted parts are nested.
                    command = "docker exec -i rpm bash -c " + ShellQuote(innerCommand);
                    using (var sshCommand = sshClient.CreateCommand(command))
                    {
                        try
                        {
                            var cmdResult = sshCommand.Execute();
                            // A non-zero exit or an exception falls through to the script fallback
                            // below.
                            if (sshCommand.ExitStatus == 0)
                            {
                                return (true, "");
                            }
                        }
                        catch
                        {

                        }
                    }
                }

                // The script name joins, without separators, the segments after the last "rpm"
                // segment. For example, "/repo/www/welletec/rpm/el9/x86_64" gives
                // "/repo/scripts/rpm-el9x86_64.sh". With no "rpm" segment, all segments are
                // joined.
                string script = "";
                var parts = CommonFunc.SplitAddress(fullPackagePath);
                for (int idx = parts.Length - 1; idx >= 0; idx--)
                {
                    if (parts[idx] == "rpm") break;
                    script = parts[idx] + script;
                }
                script = "/repo/scripts/rpm-" + script + ".sh";
                try
                {
                    // The script path is quoted for the remote shell. -tt forces a
                    // pseudo-terminal, and the password is passed as the process input.
                    string sshArgs = $"{accessData!.Username}@{accessData.Host} {ShellQuote(script)}";
                    var updateResult = await OrdinaryProcess.ExecuteAsync
                        ("ssh repo update",
                        "ssh", "-tt " + sshArgs, (true, true), input: accessData?.Password ?? "");
                    var (code, output) = (updateResult.ExitCode, updateResult.Output);
                
                        // Exit code 0 counts as success; otherwise the process output becomes the
                        // error message.
                        if (code==0)
                        {
                            return (true, "");
                        }
                        
                        errMsg = output;
                    
                }
                catch (Exception exx)
                {
                    errMsg = exx.Message;
                }


            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            // errMsg comes from the script step or an outer exception. A failure only in the
            // container step does not set it.
            return (false, errMsg);
        }

        /// <summary>
        /// Rows for the table; set to null when there is no repository.
        /// </summary>
        IEnumerable<LinRepo.RpmPackage>? Packages { get; set; }=null;
        /// <summary>
        /// Without a token it cancels the shared source and makes a new one, so an earlier unscoped
        /// read gets a cancellation request. Connect passes its own token instead. The read is
        /// scoped by findRPM and by the current folder's FullName, or by an empty string when no
        /// folder is selected.
        /// </summary>
        private async Task GetPackages(CancellationToken? ct = null)
        {
            if (!ct.HasValue)
            {
                _readDataCts?.Cancel();
                _readDataCts=new CancellationTokenSource();
                ct = _readDataCts.Token;

            }
            if (linRepo != null)
            {
                Packages = await linRepo.GetPackages(findRPM, CurrentFolder?.FullName ?? "", ct.Value);
                
            }
            else Packages = null;
        }
       
        /// <summary>
        /// Sets Validated true only if an SSH login succeeds and a codename is found in
        /// /etc/lsb-release. It is false on a connection error and stays null when host, user name
        /// or password is empty. Validated gates the upload and delete buttons. With request=true a
        /// connection failure also shows a snackbar.
        /// </summary>
        private void ValidateAccessData(bool request = false)
        {
            if (accessData != null)
            {
                // Resets both fields first, so a failed or skipped check never keeps an earlier
                // result.
                accessData.Validated = null;
                accessData.Codename = string.Empty;
                if (!accessData.Host.Empty() && !accessData.Username.Empty() && !accessData.Password.Empty())
                {

                    using var sshClient = new SshClient(accessData.Host!, accessData.Username!, accessData.Password!);
                    try
                    {
                        
                        sshClient.Connect();
                        string command = "cat /etc/lsb-release";
                        using (var sshCommand = sshClient.CreateCommand(command))
                        {
                            try
                            {
                                var cmdResult = sshCommand.Execute();
                                if (sshCommand.ExitStatus == 0)
                                {

                                    var lines = cmdResult.SplitIntoLines();
                                    // Output with a single line is ignored and leaves Codename
                                    // empty.
                                    if (lines.Length > 1)
                                    {
                                        // Each line splits on '=', so DISTRIB_CODENAME="Focal"
                                        // gives the key DISTRIB_CODENAME and the value "Focal",
                                        // which the trim and lower-case below turn into focal.
                                        var splitChr = lines.Select(c => c.Split('='));
                                        var codeName = splitChr.FirstOrDefault(c => c[0] == "DISTRIB_CODENAME");
                                        if (codeName == null)
                                        {
                                            // Fallback for files without DISTRIB_CODENAME: the
                                            // first line whose key contains CODENAME.
                                            codeName = splitChr.FirstOrDefault(c => c[0].Contains("CODENAME"));
                                        }

                                        if (codeName != null)
                                        {
                                            accessData.Codename = codeName[1].Trim(new[] { ' ', '"' }).ToLower();
                                        }
                                    }
                                }
                            }
                            catch
                            {

                            }
                        }

                        // A command error is swallowed above, so a reachable host with an
                        // unreadable file ends with Validated false here.
                        accessData.Validated = !accessData.Codename.Empty();

                    }
                    catch (Exception exx)
                    {
                        accessData.Validated = false;
                        if (request)
                        {
                            Snackbar.Add($"Не удалось установить соединение c {accessData.Host}: {exx.Message}", Severity.Error);
                        }
                    }
                    // Runs after both success and a caught connection error.
                    sshClient.Disconnect();
                }
            }
        }
        /// <summary>
        /// Loads the structure when needed and then the packages, while showing the header spinner.
        /// It ends with a success or "cannot connect" snackbar. Without a repository address it
        /// warns and returns before the spinner is shown.
        /// </summary>
        private async Task Connect(bool force = false)
        {
            if (linRepo != null)
            {
                if(string.IsNullOrWhiteSpace(linRepo.repoAddress))
                {
                    Snackbar.Add("Не задан адрес репозитория", Severity.Error);
                    return;
                }
                UpdateProcessing = true;
                await RefreshAsync();
                try
                {
                    // Cancels any read in progress before starting this one.
                    _readDataCts?.Cancel();
                    _readDataCts = new CancellationTokenSource();
                    if (!linRepo.DataIsProvided || force)
                    {
                        
                        // Skipped when data already exists and force is false, so opening the page
                        // again reuses the loaded structure.
                        await linRepo.GetRepoStructure(_readDataCts.Token);
                        if (linRepo.Branches != null)
                        {
                            var cur= linRepo.Branches.Where(br => br.Parent == null).FirstOrDefault();
                            // Forced selection of the first root. Its internal GetPackages call
                            // replaces _readDataCts, so the read and check below use that newer
                            // source.
                            await SetCurrentFolder(cur, true);
                        }
                    }
                    await GetPackages(_readDataCts.Token);
                    // If another read or Dispose cancelled the source meanwhile, this throws into
                    // the empty catch and no status snackbar appears.
                    _readDataCts.Token.ThrowIfCancellationRequested();
                    // Both false and null count as unavailable here.
                    if (linRepo.Enabled != true)
                    {
                        Snackbar.Add("Не удается подключиться к указанному  адресу: " + linRepo.repoAddress, Severity.Error);
                    }
                    else
                    {
                        Snackbar.Add("Данные обновлены", Severity.Success);
                    }
                }
                catch 
                {
                }


                // Reached on every path after the try, because the catch swallows all errors, so
                // the spinner is always cleared.
                UpdateProcessing = false;
                await RefreshAsync();
            }
        }

        /// <summary>
        /// Warns only for an enabled-changed event about this page's repository (same Id) with a
        /// known Enabled value, but re-renders for any event.
        /// </summary>
        void OnRepoEnabledUpdate(object? sender, EventArgs eArgs)
        {
            if (eArgs is DataEventArgs args && args.InternalEvent == INTERNAL_EVENT.REPO_ENABLED_CHANGED && args.EventData is RepoSettings.Repository repo)
            {
                if (linRepo != null && repo.Id == linRepo.Id)
                {
                    if (repo.Enabled != null)
                    {
                        Snackbar.Add($"Репозиторий {repo.Name} теперь {((repo.Enabled == true) ? "доступен" : "недоступен")}", Severity.Warning);
                    }
                }
            }
            Refresh();
        }

        void OnRepoEnabledDefined(object? sender, EventArgs eArgs)
        {
            Refresh();
        }

        /// <summary>
        /// Hand-built render tree. The integer passed with each call is the sequence number
        /// Blazor's diff uses to match frames, so each call site keeps a fixed number and the
        /// numbers grow in source order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudContainer>(0);
            builder.AddComponentParameter(1, "Class", "px-0");
            builder.AddComponentParameter(2, "MaxWidth", MaxWidth.False);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudGrid>(4);
                container.AddAttribute(5, "ChildContent", (RenderFragment)RenderGridContent);
                container.CloseComponent();
            }));
            builder.CloseComponent();
            // The tab style block follows the container as sibling markup.
            builder.AddMarkupContent(243, "\n");
            builder.AddMarkupContent(244, TabStyle);
        }

        /// <summary>
        /// The breadcrumbs are always shown; below them is either the Reload placeholder or the
        /// repository content, depending on IsLoaded.
        /// </summary>
        private void RenderGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(6);
            builder.AddComponentParameter(7, "xs", 12);
            builder.AddComponentParameter(8, "Class", "align-self-start");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)RenderBreadcrumbs);
            builder.CloseComponent();
            if (!IsLoaded)
            {
                builder.OpenComponent<MudPaper>(19);
                builder.AddComponentParameter(20, "Style", "height:100%; width:100%; background-color:transparent;");
                builder.AddComponentParameter(21, "Class", "ma-0 pa-0 align-center d-flex flex-wrap gap-1");
                builder.AddComponentParameter(22, "Elevation", 0);
                builder.AddAttribute(23, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<Reload>(24);
                    paper.AddComponentParameter(25, "type", 2);
                    paper.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MudItem>(26);
                builder.AddComponentParameter(27, "xs", 12);
                builder.AddAttribute(28, "ChildContent", (RenderFragment)RenderRepositoryContent);
                builder.CloseComponent();
            }
        }

        private void RenderBreadcrumbs(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(10);
            builder.AddComponentParameter(11, "Row", true);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudItem>(13);
                stack.AddComponentParameter(14, "xs", 12);
                stack.AddAttribute(15, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudBreadcrumbs>(16);
                    item.AddComponentParameter(17, "Class", "py-0");
                    item.AddComponentParameter(18, "Items", (IReadOnlyList<BreadcrumbItem>)_items);
                    item.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// A column of two rows: the header (title, refresh, search, upload) and the body (branch
        /// tree and package table).
        /// </summary>
        private void RenderRepositoryContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(29);
            builder.AddComponentParameter(30, "Row", false);
            builder.AddAttribute(31, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudStack>(32);
                stack.AddComponentParameter(33, "Row", true);
                stack.AddAttribute(34, "ChildContent", (RenderFragment)RenderHeader);
                stack.CloseComponent();
                stack.AddMarkupContent(113, "\n");
                stack.OpenComponent<MudStack>(114);
                stack.AddComponentParameter(115, "Row", true);
                stack.AddAttribute(116, "ChildContent", (RenderFragment)RenderBody);
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders an empty item when linRepo is null, so the title, search and upload controls
        /// appear only for a loaded repository.
        /// </summary>
        private void RenderHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(35);
            builder.AddComponentParameter(36, "Class", "pa-2 ml-3");
            builder.AddComponentParameter(37, "Style", "width:100%");
            builder.AddAttribute(38, "ChildContent", (RenderFragment)(item =>
            {
                if (linRepo != null)
                {
                    item.OpenComponent<MudStack>(39);
                    item.AddComponentParameter(40, "Row", true);
                    item.AddAttribute(41, "ChildContent", (RenderFragment)RenderHeaderContent);
                    item.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        private void RenderHeaderContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(42);
            builder.AddComponentParameter(43, "Typo", Typo.h6);
            builder.AddAttribute(44, "ChildContent", (RenderFragment)(title =>
            {
                // "unavailable" is appended only after loading and only when Enabled is false;
                // null adds nothing.
                title.AddContent(45, "RPM-Репозиторий Linux " + ((IsLoaded && linRepo!.Enabled == false) ? "НЕДОСТУПЕН" : ""));
                title.AddContent(46, " ");
                title.OpenComponent<MudIcon>(47);
                title.AddComponentParameter(48, "Icon", LinuxIcon);
                title.CloseComponent();
            }));
            builder.CloseComponent();
            // The spinner and the refresh button swap on UpdateProcessing, so a refresh cannot be
            // clicked while Connect runs.
            if (UpdateProcessing)
            {
                builder.OpenComponent<MudProgressCircular>(49);
                builder.AddComponentParameter(50, "Class", "ms-n1");
                builder.AddComponentParameter(51, "Size", Size.Small);
                builder.AddComponentParameter(52, "Color", Color.Default);
                builder.AddComponentParameter(53, "Indeterminate", true);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MudFab>(54);
                builder.AddComponentParameter(55, "Color", Color.Default);
                builder.AddComponentParameter(56, "StartIcon", RefreshIcon);
                builder.AddComponentParameter(57, "DropShadow", false);
                builder.AddComponentParameter(58, "Size", Size.Small);
                builder.AddComponentParameter(59, "Class", "mr-2");
                builder.AddComponentParameter(60, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateRepository));
                builder.CloseComponent();
            }
            builder.OpenComponent<MudItem>(61);
            builder.AddComponentParameter(62, "Class", "mt-0");
            builder.AddAttribute(63, "ChildContent", (RenderFragment)RenderSearch);
            builder.CloseComponent();
            builder.AddMarkupContent(87, "\n");
            builder.OpenComponent<MudStack>(88);
            builder.AddComponentParameter(89, "Row", true);
            builder.AddAttribute(90, "ChildContent", (RenderFragment)RenderUpload);
            builder.CloseComponent();
        }

        /// <summary>
        /// Typing only updates findRPM through ValueChanged. A read starts on Enter, on the search
        /// icon, or on the reset button, which also clears the text.
        /// </summary>
        private void RenderSearch(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(64);
            builder.AddComponentParameter(65, "Row", true);
            builder.AddComponentParameter(66, "Class", "align-self-center");
            builder.AddAttribute(67, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudTextField<string>>(68);
                stack.AddComponentParameter(69, "Label", "Поиск пакета");
                stack.AddComponentParameter(70, "Variant", Variant.Text);
                stack.AddComponentParameter(71, "Adornment", Adornment.End);
                stack.AddComponentParameter(72, "AdornmentIcon", SearchIcon);
                stack.AddComponentParameter(73, "AdornmentColor", Color.Default);
                stack.AddComponentParameter(74, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(async () =>
                {
                    await GetPackages();
                    Refresh();
                })));
                stack.AddComponentParameter(75, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, Enter));
                stack.AddComponentParameter(76, "Value", findRPM);
                stack.AddComponentParameter(77, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { findRPM = value; }));
                stack.CloseComponent();
                stack.AddMarkupContent(78, "\n");
                stack.OpenComponent<MudIconButton>(79);
                stack.AddComponentParameter(80, "Style", "align-self:end;margin-bottom:3px;");
                stack.AddComponentParameter(81, "Icon", CloseIcon);
                stack.AddComponentParameter(82, "Title", "Сбросить поиск");
                stack.AddComponentParameter(83, "Variant", Variant.Text);
                stack.AddComponentParameter(84, "Color", Color.Default);
                stack.AddComponentParameter(85, "Size", Size.Small);
                stack.AddComponentParameter(86, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, FilterReset));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Accept limits the file picker to .rpm; FilesChanged passes the single chosen file to
        /// UploadRPM.
        /// </summary>
        private void RenderUpload(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudFileUpload<IBrowserFile>>(91);
            builder.AddComponentParameter(92, "Class", "ml-15");
            builder.AddComponentParameter(93, "Accept", ".rpm");
            builder.AddComponentParameter(94, "FilesChanged", EventCallback.Factory.Create<IBrowserFile>(this, UploadRPM));
            // Enabled only when access data validated true, a folder is selected with Storage set,
            // and no upload is in progress.
            builder.AddComponentParameter(95, "Disabled", !(accessData!.Validated == true && CurrentFolder != null && CurrentFolder.Storage) || Updated);
            builder.AddAttribute(96, "ActivatorContent", (RenderFragment)(activator =>
            {
                activator.OpenComponent<MudTooltip>(97);
                activator.AddComponentParameter(98, "Text", "Добавить rpm-пакет в репозиторий");
                activator.AddAttribute(99, "ChildContent", (RenderFragment)(tooltip =>
                {
                    tooltip.OpenComponent<MudFab>(100);
                    // The button renders as a label, so clicking it opens the file upload's input.
                    tooltip.AddComponentParameter(101, "HtmlTag", "label");
                    tooltip.AddComponentParameter(102, "Color", Color.Info);
                    tooltip.AddComponentParameter(103, "Title", "Добавить rpm-пакет");
                    tooltip.AddComponentParameter(104, "Label", "Добавить rpm-пакет");
                    tooltip.AddComponentParameter(105, "Size", Size.Small);
                    tooltip.AddComponentParameter(106, "Style", "text-transform:none;");
                    tooltip.AddComponentParameter(107, "StartIcon", UploadIcon);
                    tooltip.CloseComponent();
                }));
                activator.CloseComponent();
            }));
            builder.CloseComponent();
            if (Updated)
            {
                builder.OpenComponent<MudProgressCircular>(108);
                builder.AddComponentParameter(109, "Class", "ms-0 my-n2");
                builder.AddComponentParameter(110, "Size", Size.Small);
                builder.AddComponentParameter(111, "Style", "color: #42A5F5; width: 0.938rem; height: 0.938rem;");
                builder.AddComponentParameter(112, "Indeterminate", true);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Left column with the branch tree (at least 300px wide), right column with the package
        /// table (at least 600px).
        /// </summary>
        private void RenderBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(117);
            builder.AddComponentParameter(118, "xs", 1);
            builder.AddComponentParameter(119, "Class", "align-content-start pt-3");
            builder.AddComponentParameter(120, "Style", "min-width:300px;");
            builder.AddAttribute(121, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudStack>(122);
                item.AddComponentParameter(123, "Row", false);
                item.AddAttribute(124, "ChildContent", (RenderFragment)RenderFolderTree);
                item.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(165, "\n");
            builder.OpenComponent<MudItem>(166);
            builder.AddComponentParameter(167, "xs", 12);
            builder.AddComponentParameter(168, "Class", "align-content-start");
            builder.AddComponentParameter(169, "Style", "padding-top:6px;width:100%;min-width:600px;");
            builder.AddAttribute(170, "ChildContent", (RenderFragment)RenderPackageTable);
            builder.CloseComponent();
        }

        private void RenderFolderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudToolBar>(125);
            builder.AddAttribute(126, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<MudText>(127);
                toolbar.AddComponentParameter(128, "Style", "font-size:medium; font-weight:600;");
                toolbar.AddAttribute(129, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddMarkupContent(130, "\n                                        Структура репозитория\n                                    ");
                }));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(131, "\n");
            builder.OpenComponent<MudTreeView<LinRepo.RepoBranch>>(132);
            builder.AddComponentParameter(133, "Class", "pt-2");
            builder.AddComponentParameter(134, "Dense", true);
            // Passes an empty list while Branches is null; otherwise only the root branches, with
            // deeper levels supplied per item.
            builder.AddComponentParameter(135, "Items", (IReadOnlyCollection<TreeItemData<LinRepo.RepoBranch>>)(linRepo?.Branches == null ? new List<TreeItemData<LinRepo.RepoBranch>>() : GetParentFolderTree()));
            builder.AddAttribute(136, "ItemTemplate", (RenderFragment<TreeItemData<LinRepo.RepoBranch>>)RenderFolderItem);
            builder.CloseComponent();
        }

        /// <summary>
        /// Children are recomputed from the flat branch list on every render. Expansion is stored
        /// on the branch's IsExpanded, so it survives re-renders. Clicking the name selects the
        /// folder, which is coloured differently when current and shows a spinner while its
        /// packages load.
        /// </summary>
        private RenderFragment RenderFolderItem(TreeItemData<LinRepo.RepoBranch> repoFolderItem) => builder =>
        {
            var repoFolder = repoFolderItem.Value;
            if (repoFolder != null)
            {
                builder.OpenComponent<MudTreeViewItem<LinRepo.RepoBranch>>(137);
                builder.AddComponentParameter(138, "Items", (IReadOnlyCollection<TreeItemData<LinRepo.RepoBranch>>)GetSubFoldersTree(repoFolder));
                builder.AddComponentParameter(139, "Expanded", repoFolder.IsExpanded);
                builder.AddComponentParameter(140, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, (bool expanded) =>
                {
                    repoFolder.IsExpanded = expanded;
                    Refresh();
                }));
                builder.AddAttribute(141, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudItem>(142);
                    content.AddComponentParameter(143, "xs", 12);
                    content.AddComponentParameter(144, "Class", "pl-5 pr-5 pt-1");
                    content.AddAttribute(145, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudStack>(146);
                        item.AddComponentParameter(147, "Row", true);
                        item.AddAttribute(148, "ChildContent", (RenderFragment)(stack =>
                        {
                            stack.OpenComponent<MudTreeViewItemToggleButton>(149);
                            // The toggle is hidden when the branch's Children is null.
                            stack.AddComponentParameter(150, "Visible", repoFolder.Children != null);
                            stack.AddComponentParameter(151, "Expanded", repoFolder.IsExpanded);
                            stack.AddComponentParameter(152, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, (bool expanded) =>
                            {
                                repoFolder.IsExpanded = expanded;
                                Refresh();
                            }));
                            stack.CloseComponent();
                            stack.AddMarkupContent(153, "\n");
                            stack.OpenComponent<MudText>(154);
                            stack.AddComponentParameter(155, "Style", "height:35px; width: 350px; cursor: pointer; text-align:start; background-color:" + (IsCurrentFolder(repoFolder) ? "#EA80FC" : "#42A5F5") + "; border-radius:0.625rem;border-inline-width:thick; border-width:medium; border-color:#1976D2;");
                            stack.AddComponentParameter(156, "Class", "pl-3 pt-1 pb-1 pr-0 ma-0");
                            // Clicking the name calls SetCurrentFolder without force, so clicking
                            // the current folder does not reload.
                            stack.AddComponentParameter(157, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetCurrentFolder(repoFolder)));
                            stack.AddAttribute(158, "ChildContent", (RenderFragment)(text =>
                            {
                                text.AddContent(159, repoFolder.Name);
                                if (repoFolder.IsLoaded)
                                {
                                    text.OpenComponent<MudProgressCircular>(160);
                                    text.AddComponentParameter(161, "Class", "ml-2 my-0");
                                    text.AddComponentParameter(162, "Size", Size.Small);
                                    text.AddComponentParameter(163, "Style", "color: white; width: 0.938rem; height: 0.938rem;");
                                    text.AddComponentParameter(164, "Indeterminate", true);
                                    text.CloseComponent();
                                }
                            }));
                            stack.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }
        };

        /// <summary>
        /// Uses three sequence numbers (sequence, +1, +2), so callers space cells four apart and
        /// use the fourth for the newline markup.
        /// </summary>
        private static void AddHeaderCell(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenComponent<MudTh>(sequence);
            builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(cell => cell.AddMarkupContent(sequence + 2, text)));
            builder.CloseComponent();
        }

        /// <summary>
        /// A dense paged table over Packages with five text columns and a delete button per row.
        /// Its page size is bound two-way to rowsPerPage.
        /// </summary>
        private void RenderPackageTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(171);
            builder.AddComponentParameter(172, "Row", false);
            builder.AddAttribute(173, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudTable<LinRepo.RpmPackage>>(174);
                stack.AddComponentParameter(175, "Items", Packages);
                stack.AddComponentParameter(176, "Dense", true);
                stack.AddComponentParameter(177, "Hover", true);
                stack.AddComponentParameter(178, "Style", "width:100%;");
                stack.AddComponentParameter(179, "Bordered", true);
                stack.AddComponentParameter(180, "Striped", true);
                stack.AddComponentParameter(181, "FixedHeader", true);
                stack.AddComponentParameter(182, "Height", "calc(70vh - 6px)");
                stack.AddComponentParameter(183, "Elevation", 0);
                stack.AddComponentParameter(184, "RowsPerPage", rowsPerPage);
                stack.AddComponentParameter(185, "RowsPerPageChanged", EventCallback.Factory.Create<int>(this, (int value) => { rowsPerPage = value; }));
                stack.AddAttribute(186, "HeaderContent", (RenderFragment)(header =>
                {
                    // Numbers run 187-189 for the cell and 190 for the newline, then 191-193 and
                    // 194, and so on, which keeps them unique.
                    AddHeaderCell(header, 187, "Дистрибутив");
                    header.AddMarkupContent(190, "\n");
                    AddHeaderCell(header, 191, "Версия");
                    header.AddMarkupContent(194, "\n");
                    AddHeaderCell(header, 195, "Релиз");
                    header.AddMarkupContent(198, "\n");
                    AddHeaderCell(header, 199, "Архитектура");
                    header.AddMarkupContent(202, "\n");
                    AddHeaderCell(header, 203, "Путь");
                    header.AddMarkupContent(206, "\n");
                    // Empty header above the delete-button column.
                    header.OpenComponent<MudTh>(207);
                    header.CloseComponent();
                }));
                stack.AddAttribute(208, "RowTemplate", (RenderFragment<LinRepo.RpmPackage>)(RPM => row =>
                {
                    row.OpenComponent<MudTd>(209);
                    // The first column, headed "distribution", shows the package's Name.
                    row.AddAttribute(210, "ChildContent", (RenderFragment)(cell => cell.AddContent(211, RPM?.Name)));
                    row.CloseComponent();
                    row.AddMarkupContent(212, "\n");
                    row.OpenComponent<MudTd>(213);
                    row.AddAttribute(214, "ChildContent", (RenderFragment)(cell => cell.AddContent(215, RPM.Version)));
                    row.CloseComponent();
                    row.AddMarkupContent(216, "\n");
                    row.OpenComponent<MudTd>(217);
                    row.AddAttribute(218, "ChildContent", (RenderFragment)(cell => cell.AddContent(219, RPM.Release)));
                    row.CloseComponent();
                    row.AddMarkupContent(220, "\n");
                    row.OpenComponent<MudTd>(221);
                    row.AddAttribute(222, "ChildContent", (RenderFragment)(cell => cell.AddContent(223, RPM.Architecture)));
                    row.CloseComponent();
                    row.AddMarkupContent(224, "\n");
                    row.OpenComponent<MudTd>(225);
                    row.AddAttribute(226, "ChildContent", (RenderFragment)(cell => cell.AddContent(227, RPM.Path)));
                    row.CloseComponent();
                    row.AddMarkupContent(228, "\n");
                    row.OpenComponent<MudTd>(229);
                    row.AddAttribute(230, "ChildContent", (RenderFragment)(cell =>
                    {
                        cell.OpenComponent<MudIconButton>(231);
                        cell.AddComponentParameter(232, "Icon", CloseIcon);
                        cell.AddComponentParameter(233, "Color", Color.Default);
                        cell.AddComponentParameter(234, "Size", Size.Small);
                        // The delete button is active only when Validated is true, that is, after
                        // a successful SSH check that found a codename.
                        cell.AddComponentParameter(235, "Disabled", accessData!.Validated != true);
                        cell.AddComponentParameter(236, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRPM(RPM)));
                        cell.CloseComponent();
                    }));
                    row.CloseComponent();
                }));
                stack.AddAttribute(237, "PagerContent", (RenderFragment)(pager =>
                {
                    pager.OpenComponent<MudTablePager>(238);
                    // Page size choices; the default of 30 from rowsPerPage is among them.
                    pager.AddComponentParameter(239, "PageSizeOptions", new int[] { 10, 20, 30, 50, 100 });
                    pager.AddComponentParameter(240, "RowsPerPageString", "Строк");
                    // MudBlazor fills the placeholders with the first and last row numbers of the
                    // page and the total count.
                    pager.AddComponentParameter(241, "InfoFormat", "{first_item}-{last_item} из {all_items}");
                    pager.AddComponentParameter(242, "Style", "background-color:#fff;");
                    pager.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
