/*
 * Blazor page for "/console/repository/files" that shows one file repository as a folder tree plus
 * the file list of the selected folder, and lets the user add, rename and delete folders and
 * upload, delete, move and describe files. RepoItems holds the loaded folder set and file list,
 * ConsoleFileRepository does the storage work, and the current folder lives in the injected
 * RepositoryManager so it survives reloads of the folder objects. OnInitialized picks or builds
 * the repository from manager.currentBuf, reads it if it has no data, then loads folders and then
 * the files of the current folder. Folder renaming is a mode entered by StartEditFolder and left
 * by StopEditFolder, which saves only when asked to commit for the folder being edited. Moving
 * files takes two steps: MoveToFolder arms WaitFolderSelect, and the next folder chosen through
 * SetCurrentFolder becomes the target of Move.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.RepoSettings;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using Microsoft.JSInterop;
using Microsoft.VisualBasic;

using MudBlazor;
using MudBlazor.Services;

using Proto;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Components;
[Route("/console/repository/files")]
public partial class ConsoleFilesRepository : ComponentPlus, IDisposable
{
    /// <summary>
    /// Stays false until OnInitialized has finished loading, even when loading failed.
    /// </summary>
    private bool IsLoaded { get; set; } = false;
    private bool WriteEnabled { get; set; } = false;
    /// <summary>
    /// Name filter used by GetFiles as a case-insensitive substring match; an empty string shows
    /// every file.
    /// </summary>
    private string findFile { get; set; } = "";

    /// <summary>
    /// Stays null when the buffered settings are not ConsoleFileRepositorySettings, so most
    /// handlers check it before use.
    /// </summary>
    private ConsoleFileRepository fileRepo { get; set; }
    /// <summary>
    /// Clone taken by BackupRepoItem so that ResetRepoItemToOriginal can restore the description
    /// after a cancelled edit.
    /// </summary>
    private RepoItem backupRepoItem;
    /// <summary>
    /// Folder whose name is being edited; only meaningful while EditFolderMode is true.
    /// </summary>
    private RepoItem EditingFolder;
    private MudRender FoldersRender;
    private MudTextField<string> EditingTextField;

    [Inject]
    private IJSRuntime JsRuntime { get; set; } = null;

    [Inject]
    private RepositoryManager manager { get; set; } = null;

    [Inject]
    private IDialogService DialogService { get; set; } = null;

    /// <summary>
    /// Folders holds every folder, including the root, as one flat set linked through Parent and
    /// Index; Items holds the entries of one folder only.
    /// </summary>
    public class RepoItems
    {
        /// <summary>
        /// Folders must be fully loaded and indexed before HasChildren is set, because
        /// DefineHasChildren searches the whole set for children.
        /// </summary>
        public async Task GetFolders(ConsoleFileRepository fileRepo)
        {
            Folders.Clear();
            (await fileRepo.GetFolders())?.ForEach(item =>
            {
                Folders?.Add(new RepoItem(item));
            });
            ReindexFolders();
            Folders.Where(rI => rI.Item.IsFolder).ToList().ForEach(rI => { DefineHasChildren(rI); });
        }
        /// <summary>
        /// Gives siblings a 0-based Index sorted by Level, then Name, and links them to parent,
        /// then recurses into each non-root child. With parent null the path is "", so top-level
        /// folders "A" and "B" get 0 and 1, then A's children are matched on RelativePath equal to
        /// A's FullRelativePath (ignoring case) and indexed from 0 again. The root's children are
        /// never reached through this recursion.
        /// </summary>
        public void ReindexFolders(RepoItem parent = null)
        {
            int idx = 0;
            var relativePath = "";
            if (parent != null) relativePath = parent.FullRelativePath;
            Folders.Where(f => f.Item.RelativePath.Equals(relativePath, StringComparison.InvariantCultureIgnoreCase))
                    .OrderBy(f => f.Item.Level)
                    .ThenBy(f => f.Item.Name)
                    .ToList()
                    .ForEach(f =>
                    {
                        f.Parent = parent;
                        f.Index = idx++;
                        if (!f.Root)
                        {
                            ReindexFolders(f);
                        }
                    });
        }

        /// <summary>
        /// Returns null when no folder is flagged as root.
        /// </summary>
        public RepoItem Root()
        {
            return Folders?.Where(f => (f.Item.IsFolder) && (f.Item.Root)).FirstOrDefault();
        }
        /// <summary>
        /// Root always gets false; the path match here is case-sensitive, unlike in ReindexFolders.
        /// </summary>
        public void DefineHasChildren(RepoItem item)
        {
            item.HasChildren = (!item.Root && Folders.Any(i => i.Item.IsFolder && i.Item.RelativePath == item.Item.FullRelativePath));
        }

        /// <summary>
        /// A null folder passes a null element to the repository, with "" as the second argument.
        /// </summary>
        public async Task GetFiles(ConsoleFileRepository fileRepo, RepoItem folder)
        {
            Items.Clear();
            (await fileRepo.GetFiles(folder?.Item, ""))?.ForEach(item => Items.Add(new RepoItem(item)));
        }
        public List<RepoItem> Items = new List<RepoItem>();
        public HashSet<RepoItem> Folders { get; private set; } = new HashSet<RepoItem>();
    }
    private ConsoleFilesRepository.RepoItems Repo { get; set; } = new ConsoleFilesRepository.RepoItems();
    private bool FodersButtonsView { get; set; } = true;
    /// <summary>
    /// Set by MoveToFolder; the next non-root folder selection in SetCurrentFolder clears it and
    /// runs Move.
    /// </summary>
    private bool WaitFolderSelect { get; set; } = false;


    private void RefreshFolders() { RefreshRender(FoldersRender, ""); }
    /// <summary>
    /// Casts the object argument, so anything other than a RepoItem throws InvalidCastException.
    /// </summary>
    private void BackupRepoItem(object item) { backupRepoItem = ((RepoItem)item).Clone(); }
    /// <summary>
    /// Writes the descriptions of the whole current folder; the write is dispatched through
    /// InvokeAsync and not awaited.
    /// </summary>
    private void RepoItemHasBeenCommitted(object item)
    {
        if (fileRepo != null)
            InvokeAsync(async () => await WriteDesc());
    }

    /// <summary>
    /// True only when a repository exists, its Enabled compares equal to true, and the session user
    /// is not ReaderOnly.
    /// </summary>
    private bool RepoEditEnabled()
    {
        if ((fileRepo != null) && (fileRepo.Enabled == true))
            if (session.user.ReaderOnly) return false; else return true;
        else
            return false;
    }
    /// <summary>
    /// Restores the description only; other fields edited since the backup keep their new values.
    /// </summary>
    private void ResetRepoItemToOriginal(object item)
    {
        ((RepoItem)item).Item.Description = backupRepoItem.Item.Description;
    }

    private List<BreadcrumbItem> _items = new List<BreadcrumbItem>()
    {
        new BreadcrumbItem("", href: "#",false, "i-xl i-home-2"),
        new BreadcrumbItem("Настройка репозиториев", href: "/console/repository", disabled: false, icon: null),
        new BreadcrumbItem("Файловый репозиторий ЦОК", href: null, disabled: true, icon: null),
    };

    private bool EditFolderMode { get; set; } = false;
    private string EditFolderName { get; set; } = "";
    private bool UpdateProcessing { get; set; } = false;

    [Inject]
    private ConsoleFileRepoService fileRepoSrv { get; set; } = null;

    [Inject]
    private NavigationManager navigator { get; set; } = null;

    [Inject]
    private HttpClient http { get; set; } = null;

    private void OnCheck(RepoItem item, bool check)
    {
        item.IsSelected = check;
        Refresh();
    }


    /// <summary>
    /// Only re-renders; GetFiles reads findFile again during rendering.
    /// </summary>
    public async Task OnFindFileKeyDown(KeyboardEventArgs e)
    {
        if (e.Code == "Enter" || e.Code == "NumpadEnter")
        {
            Refresh();
        }
    }
    public async Task FindFile()
    {
        Refresh();
    }
  
    /// <summary>
    /// Enter or numpad Enter commits the edit of this folder.
    /// </summary>
    public async Task OnEditFolderKeyDown(KeyboardEventArgs e, RepoItem item)
    {
        if (e.Code == "Enter" || e.Code == "NumpadEnter")
        {
            if (session.Chummy) Snackbar.Add($"EditFolder KeyDown " + EditFolderName, Severity.Info);

            await StopEditFolder(item, true, "OnEditFolderEnter");
        }
    }
    private RepoItem BlurFolder;
    /// <summary>
    /// Ends the edit later through a 500 ms timer rather than at once; if Enter or the commit
    /// button has already called StopEditFolder, EditFolderMode is false when the timer fires and
    /// it does nothing.
    /// </summary>
    private async void OnEditFolderBlur(RepoItem item)
    {
        if (session.Chummy) Snackbar.Add($"EditFolder Blur " + EditFolderName, Severity.Normal);
        BlurFolder = item;
        new SimpleTimer("EditFolderBlurTimer").SetTimer(500, () => OnEditFolderBlurTimer());
        if (session.Chummy) Snackbar.Add($"Blur Timer on 500 ms", Severity.Normal);
    }
    /// <summary>
    /// Discards the edit (commit false) of the folder that lost focus; the task is not awaited.
    /// </summary>
    public void OnEditFolderBlurTimer()
    {
        if (EditFolderMode)
        {
            if (session.Chummy) Snackbar.Add($"TIMER STOP EDIT FOLDER", Severity.Error);
            _ = StopEditFolder(BlurFolder, false, "OnBlur");
        }
    }


    private async Task OnFolderEditCommit(RepoItem item)
    {
        await StopEditFolder(item, true, "OnCommitClick");
    }

    /// <summary>
    /// Any running edit ends without saving. The new folder exists only locally, with NewItem true
    /// and Index -1, until StopEditFolder commits and the repository creates it; the parent is
    /// expanded unless it is the root.
    /// </summary>
    private async Task AddFolder(RepoItem item)
    {
        if (EditFolderMode)
        {
            await StopEditFolder(item, false, "AddFolder");
        }

        var newFolder = new FileRepoElement()
        {
            Name = "Новая папка",
            RelativePath = item.FullRelativePath,
            RepoName = item.Item.RepoName,
            IsFolder = true
        };

        var newFolderItem = new RepoItem(newFolder)
        {
            NewItem = true,
            Index = -1
        };
        Repo.Folders.Add(newFolderItem);
        if (!item.Root)
        {
            item.IsExpanded = true;
        }
        Repo.DefineHasChildren(item);
        Refresh();
        await StartEditFolder(newFolderItem);
    }
    /// <summary>
    /// A null folder always counts as a change; force reloads files even when the folder stays the
    /// same. A pending move runs before manager.CurrentFolder is replaced, so Move gets the old
    /// folder as its source. Descriptions are written only after the files are reloaded, for
    /// folders flagged NeedWriteDesc.
    /// </summary>
    private async Task SetCurrentFolder(RepoItem cur, bool force = false)
    {
        bool currentChanged = (cur == null) || (cur != null && CommonFunc.NotEqvail(cur, manager.CurrentFolder));
        if (currentChanged || force)
        {
            if (EditFolderMode && currentChanged)
            {
                await StopEditFolder(cur, true, "Another folder current");
            }
            if (WaitFolderSelect && (cur!=null) && !cur.Root)
            {
                WaitFolderSelect = false;
                await Move(manager.CurrentFolder, cur);
            }
            manager.CurrentFolder = cur;
            if (fileRepo != null)
            {

                await Repo.GetFiles(fileRepo, manager.CurrentFolder);
            }
            if ((cur != null) && cur.NeedWriteDesc)
            {
                cur.NeedWriteDesc = false;
                await WriteDesc();
            }

        }
        Refresh();
    }
    /// <summary>
    /// Counts only selected files that pass the current name filter; hidden selected files are not
    /// counted or acted on.
    /// </summary>
    private int HasSelected()
    {
        return GetFiles(true)?.Count() ?? 0;
    }

    private void FolderInfo(RepoItem item)
    {
        Snackbar.Add(item.FullRelativePath, Severity.Info);
    }

    
    /// <summary>
    /// Confirms first, then chooses a fallback current folder by path, since reloading after
    /// deletion creates new RepoItem objects. Among siblings with indexes 0, 1 and 2, deleting 1
    /// falls back to 2, deleting 2 falls back to 1, and an only child falls back to its parent. The
    /// fallback is computed only when a current folder is set.
    /// </summary>
    private async Task DeleteFolder(RepoItem item)
    {
        if ((item != null) && (!item.Root))
        {

            var parameters = new DialogParameters();

            parameters.Add("ContentText", "Подтвердите удаление папки " + item.Name);
            parameters.Add("CancelButtonText", "Нет");
            parameters.Add("OKButtonText", "Подтверждаю");
            parameters.Add("Color", Color.Info);
            var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.ExtraExtraLarge };
            var dialog = await DialogService.ShowAsync<ConfirmDialog>("Внимание!", parameters, options);
            var result = await dialog.Result;
            if ((result != null) && (!result.Canceled))
            {
                //get next folder
                var nextCurrentFolderPath = "";
                var currentFolderPath = "";
                RepoItem nextCurrent;
                if (manager.CurrentFolder != null)
                {
                    currentFolderPath = manager.CurrentFolder.FullRelativePath;
                    nextCurrent = Repo.Folders.Where(f => f.IsFolder && !f.Root && f.RelativePath.Equals(item.RelativePath)).ToList().OrderBy(f => f.Index).Where(f => f.Index > item.Index).FirstOrDefault();
                    if (nextCurrent == null)
                    {
                        nextCurrent = Repo.Folders.Where(f => f.IsFolder && !f.Root && f.RelativePath.Equals(item.RelativePath)).ToList().OrderByDescending(f => f.Index).Where(f => f.Index < item.Index).FirstOrDefault();
                    }
                    if (nextCurrent == null) nextCurrent = item.Parent;
                    if (nextCurrent != null) nextCurrentFolderPath = nextCurrent.FullRelativePath;
                }

                // Item1 is success and Item2 is the error text shown on failure.
                var delResult = await fileRepo.DeleteFolder(item.FullRelativePath);
                if (delResult.Item1)
                {
                    await Repo.GetFolders(fileRepo);

                    // The previous current folder is kept if it still exists after the reload;
                    // otherwise the fallback is used, then the root.
                    RepoItem curFolderFinded =  Repo.Folders.Where(f => f.FullRelativePath == currentFolderPath).FirstOrDefault();
                    nextCurrent = curFolderFinded;
                    if (nextCurrent == null && !String.IsNullOrEmpty(nextCurrentFolderPath))
                    {
                        nextCurrent = Repo.Folders.Where(f => f.FullRelativePath == nextCurrentFolderPath).FirstOrDefault();
                    }
                    if (nextCurrent == null) nextCurrent = Repo.Root();
                    await SetCurrentFolder(nextCurrent, true);
                }
                else
                {
                    Snackbar.Add(delResult.Item2, Severity.Error);
                }
            }
        }
    }
    /// <summary>
    /// Deletes the selected, filtered files from the current folder, or from the root when none is
    /// current; the prompt omits the folder name for the root.
    /// </summary>
    private async Task DeleteFiles()
    {
        int selCount = HasSelected();
        if (selCount > 0)
        {
            var currentFolder = manager.CurrentFolder ?? Repo.Root();
            var parameters = new DialogParameters();
            parameters.Add("ContentText", $"Подтвердите удаление {selCount} файлов {(currentFolder.Root ? "" : $"папки {currentFolder.Name}")}");
            parameters.Add("CancelButtonText", "Нет");
            parameters.Add("OKButtonText", "Подтверждаю");
            parameters.Add("Color", Color.Info);
            var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.ExtraExtraLarge };
            var dialog = await DialogService.ShowAsync<ConfirmDialog>("Внимание!", parameters, options);
            var result = await dialog.Result;
            if ((result != null) && (!result.Canceled))
            {
                List<FileRepoElement> files = new();
                GetFiles(true)?.ForEach(f => files.Add(f.Item));
                var delResult = (await fileRepo?.DeleteFiles(currentFolder.FullRelativePath, files));
                // Item1 is the number deleted: equal to the selection means success, some means a
                // warning, zero means an error.
                if (selCount == delResult.Item1)
                {
                    Snackbar.Add($"Выбранные файлы удалены", Severity.Success);
                }
                else
                {
                    Snackbar.Add($"Удалено файлов: {delResult.Item1} из {selCount}. {delResult.Item2}", delResult.Item1 == 0 ? Severity.Error : Severity.Warning);
                }
                if (currentFolder != null)
                {
                    // Forcing SetCurrentFolder reloads the file list first and then, because of
                    // this flag, rewrites the descriptions from the reloaded list.
                    currentFolder.NeedWriteDesc = true;
                    await SetCurrentFolder(currentFolder, true);
                    Repo.DefineHasChildren(currentFolder);
                }
            }
        }
    }

    private void MoveToFolder()
    {
        WaitFolderSelect = true;
        Snackbar.Add("Выберите папку для перемещения выбранных файлов", Severity.Info);
    }

    /// <summary>
    /// Moves the selected, filtered files into toFolder after confirmation. When called from
    /// SetCurrentFolder, that same call then makes toFolder current, reloads it and writes its
    /// descriptions, because the flag is set on full success.
    /// </summary>
    private async Task Move(RepoItem currentFolder, RepoItem toFolder)
    {
        int selCount = HasSelected();
        if (selCount > 0)
        {
            var parameters = new DialogParameters();
            parameters.Add("ContentText", $"Подтвердите перемещение {selCount} файлов в папку {toFolder.Name}");
            parameters.Add("CancelButtonText", "Нет");
            parameters.Add("OKButtonText", "Подтверждаю");
            parameters.Add("Color", Color.Info);
            var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.ExtraExtraLarge };
            var dialog = await DialogService.ShowAsync<ConfirmDialog>("Внимание!", parameters, options);
            var result = await dialog.Result;
            if ((result != null) && (!result.Canceled))
            {
                List<FileRepoElement> files = new();
                GetFiles(true)?.ForEach(f => files.Add(f.Item));
                var moveResult = (await fileRepo?.MoveToFolder(toFolder.Item.FullRelativePath, files));

                if (selCount == moveResult.Item1)
                {
                    Snackbar.Add("Выбранные файлы перемещены в " + toFolder.Name, Severity.Success);
                    toFolder.IsExpanded = true;
                    toFolder.NeedWriteDesc = true;
                }
                else
                {
                    Snackbar.Add($"Перемещено файлов: {moveResult.Item1} из {selCount}. {moveResult.Item2}", moveResult.Item1 == 0 ? Severity.Error : Severity.Warning);
                }
                if (currentFolder != null)
                {
                    Repo.DefineHasChildren(currentFolder);
                    // Runs while the source folder is still current and before the file list is
                    // reloaded.
                    await WriteDesc();
                }
                Repo.DefineHasChildren(toFolder);
            }
        }
    }

    private RepoItem HighlightItem;
    /// <summary>
    /// Exceptions are swallowed. Leaving a folder clears the highlight only if that folder is still
    /// the highlighted one, so leaving an old folder after entering a new one keeps the new
    /// highlight. Only the folder tree is re-rendered.
    /// </summary>
    private async Task Highlight(RepoItem item, bool highlight = true)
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
                    if (HighlightItem.Equals(item)) HighlightItem = null;
                }
            }
        }
        catch { }
        RefreshFolders();
    }
    private Color MenuButtonsColor(RepoItem item)
    {
        if (HighlightItem != null)
        {
            if (HighlightItem.Equals(item)) return Color.Default;
        }
        return Color.Transparent;
    }
    private bool IsHighlightItem(RepoItem item)
    {
        if (HighlightItem != null)
        {
            if (HighlightItem.Equals(item)) return true;
        }
        return false;
    }

    /// <summary>
    /// Only files that pass the current filter are selected or cleared.
    /// </summary>
    private async Task AllDataSelect(bool allSelect)
    {
        await InvokeAsync(() =>
        {

            foreach (var f in GetFiles() ?? new List<RepoItem>())
            {
                f.IsSelected = allSelect;
            }
        });
        Refresh();
    }

    private bool fixed_header = true;
    private bool fixed_footer = true;
    /// <summary>
    /// Paging text template with first, last and total item placeholders.
    /// </summary>
    private string infoFormat = "{first_item}-{last_item} из {all_items}";
    private int rowsPerPage { get; set; } = 20;

    /// <summary>
    /// Folder entries are excluded; with findFile "rep", "Report.pdf" matches and "data.csv" does
    /// not. selectedOnly narrows the result further to checked files.
    /// </summary>
    private List<RepoItem> GetFiles(bool selectedOnly = false)
    {
        if (Repo.Items != null)
        {
            if (String.IsNullOrEmpty(findFile)) return Repo.Items.Where(rI => !rI.Item.IsFolder && (!selectedOnly || (selectedOnly && rI.IsSelected))).ToList();
            else return Repo.Items.Where(rI => !rI.Item.IsFolder && rI.Item.Name.Contains(findFile, StringComparison.InvariantCultureIgnoreCase) && (!selectedOnly || (selectedOnly && rI.IsSelected))).ToList();
        }
        else
            return null;
    }

    /// <summary>
    /// The flag is set and rendered before the long update call so the page can show progress; it
    /// is cleared even when there is no repository.
    /// </summary>
    private async Task UpdateRepository()
    {
        if (fileRepo != null)
        {
            UpdateProcessing = true;
            await RefreshAsync();

            await fileRepo.Update(true, 0, CancellationToken.None);
            Snackbar.Add($"Данные обновлены", Severity.Success);

        }
        UpdateProcessing = false;
        Refresh();
    }

    /// <summary>
    /// Waits 100 ms after the first render, then prefers the service's instance for saved settings
    /// and otherwise builds a new repository from the settings. The current folder is matched again
    /// by path because the reloaded folders are new objects, and it falls back to the root. Load
    /// errors are logged, and the write flag is still read afterwards.
    /// </summary>
    protected override async void OnInitialized()
    {
        IsLoaded = false;
        logger = loggerFactory?.CreateLogger<WindowsRepository>();

        Refresh();
        await Task.Delay(100);

        if (manager.currentBuf?.repoSettings is ConsoleFileRepositorySettings)
        {
            if (manager.currentBuf.repoSettings.Saved)
            {
                fileRepo = fileRepoSrv.GetRepo(manager.currentBuf.repoSettings.Id);
            }
            if (fileRepo == null)
            {
                fileRepo = new ConsoleFileRepository((ConsoleFileRepositorySettings)manager.currentBuf.repoSettings, loggerFactory);
                if (session.Chummy) Snackbar.Add("fileRepo is null => create new " + ((ConsoleFileRepositorySettings)manager.currentBuf.repoSettings).StorageFolderPath, Severity.Info);
            }
            try
            {
                if (!fileRepo.DataIsProvided)
                {
                    await fileRepo.Read("ConsoleFileRepository(" + fileRepo.Name + ").razor.OnInitialized");
                }
                await Repo.GetFolders(fileRepo);
                if (Repo.Folders.Count() > 0)
                {
                    if (manager.CurrentFolder != null)
                    {
                        manager.CurrentFolder = Repo.Folders.Where(rI => rI.Item.FullRelativePath == manager.CurrentFolder.Item.FullRelativePath).FirstOrDefault();
                    }
                    if (manager.CurrentFolder == null)
                    {
                        manager.CurrentFolder = Repo.Root();
                    }
                }

                await Repo.GetFiles(fileRepo, manager.CurrentFolder);
            }
            catch (Exception ex)
            {
                logger?.LogError("ConsoleFileRepository.OnInitialized.Error:  " + ex.Message);

            }

            fileRepo?.GetWriteEnabled();
            WriteEnabled = fileRepo?.WriteEnabled ?? false;
        }
        IsLoaded = true;

        if (fileRepoSrv != null)
        {
            // These handlers are removed in Dispose.
            fileRepoSrv.RepoEnabledChangedNotify += OnRepoEnabledUpdate;
            fileRepoSrv.RepoEnabledDefinedNotify += OnRepoEnabledDefined;
        }

        await base.OnInitializedAsync();
        Refresh();
    }

    public override void Dispose()
    {
        base.Dispose();
        if (fileRepoSrv != null)
        {
            fileRepoSrv.RepoEnabledChangedNotify -= OnRepoEnabledUpdate;
            fileRepoSrv.RepoEnabledDefinedNotify -= OnRepoEnabledDefined;
        }
    }
    /// <summary>
    /// The previous edit ends without saving. The folder is made current before EditFolderMode is
    /// set, so SetCurrentFolder does not end the new edit.
    /// </summary>
    private async Task StartEditFolder(RepoItem item)
    {
        if (session.Chummy)
        {
            Snackbar.Add("StartEditFolder", Severity.Info);
        }
        if (EditFolderMode)
        {
            await StopEditFolder(EditingFolder, false, "StartEditFolder");
        }
        await SetCurrentFolder(item);
        EditFolderMode = true;

        EditingFolder = item;
        EditFolderName = item.Item.Name;
        Refresh();
    }
    /// <summary>
    /// Edit mode is cleared first, so a later blur timer or a second call does nothing. Saving
    /// happens only with commit true and item equal to EditingFolder; tabs and line breaks are
    /// removed, so "Docs\n" becomes "Docs".
    /// </summary>
    private async Task StopEditFolder(RepoItem item, bool commit, string source)
    {
        if (EditFolderMode)
        {
            EditFolderMode = false;
            if (commit && (EditingFolder != null) && EditingFolder.Equals(item))
            {
                EditFolderName = Regex.Replace(EditFolderName, @"[\r\n\t]", "");
                if (session.Chummy) Snackbar.Add($"RenameFolder({source}) <{EditingFolder.Name}> => <{EditFolderName}>", Severity.Info);
                if ((fileRepo != null) && (item.Item != null))
                {
                    if (EditingFolder.NewItem)
                    {//AddNewFolder

                        // On success Item3 replaces the placeholder element with the one the
                        // repository returned; Item2 carries the error text.
                        var result = await fileRepo.AddFolder(EditFolderName, EditingFolder.Item.RelativePath);
                        if (result.Item1 && result.Item3 != null)
                        {
                            EditingFolder.Item = result.Item3;
                            EditingFolder.NewItem = false;

                            Repo.ReindexFolders();
                        }
                        else
                        {
                            Snackbar.Add(result.Item2, Severity.Error);
                        }
                    }
                    else
                    {

                        var result = await fileRepo?.RenameFolder(item.Item.Name, item.Item.RelativePath, EditFolderName);
                        if (result.Item1)
                        {
                            item.Item.Name = EditFolderName;
                            // Reindexing keeps siblings sorted by the new name.
                            Repo.ReindexFolders();
                        }
                        else if (!String.IsNullOrEmpty(result.Item2))
                        {
                            Snackbar.Add(result.Item2, Severity.Error);
                        }
                    }
                }
            }

        }
        else
        {
            if (session.Chummy) Snackbar.Add($"No RenameFolder: EditFolderMode is false", Severity.Info);
        }
        Refresh();
    }
    private async Task OnSearchTextChanged(string searchPattern)
    {
        findFile = searchPattern;
        Refresh();
    }

    /// <summary>
    /// Sends path and description for every entry in Repo.Items, regardless of filter or selection,
    /// to the local path of the current folder; does nothing when no folder is current.
    /// </summary>
    public async Task WriteDesc()
    {
        if (manager.CurrentFolder != null)
        {
            List<FileRepoDesc> desc = new List<FileRepoDesc>();
            Repo.Items?.ForEach(rI => desc.Add(new FileRepoDesc() { FullRelativePath = rI.Item.FullRelativePath, Description = rI.Item.Description }));
            if (fileRepo != null)
                await fileRepo.WriteDesc(fileRepo.GetLocalPath(manager.CurrentFolder.Item), desc);
        }
    }
    public List<TreeItemData<RepoItem>> GetTree(IEnumerable<RepoItem> items)
    {
        List<TreeItemData<RepoItem>> res = new List<TreeItemData<RepoItem>>();
        foreach (var i in items)
        {
            res.Add(new TreeItemData<RepoItem>() { Value = i });
        }
        return res;
    }
    public List<TreeItemData<RepoItem>> GetTopFoldersTree()
    {
        // Takes every entry with an empty relative path, sorted like ReindexFolders, without
        // checking IsFolder.
        return GetTree(Repo.Folders.Where(f => (String.IsNullOrEmpty(f.Item.RelativePath))).OrderBy(f => f.Item.Level).ThenBy(f => f.Item.Name));
    }
    /// <summary>
    /// Returns null for the root and when there is no repository. Children are sorted by the Index
    /// from ReindexFolders, so an unsaved new folder with Index -1 comes first.
    /// </summary>
    public List<TreeItemData<RepoItem>> GetSubFoldersTree(RepoItem item)
    {

        if (fileRepo != null)
        {
            if (item.Root) return null;
            return GetTree(Repo.Folders.Where(f => (f.Item.IsFolder) &&
                                                   !f.Item.Root &&
                                                   (f.Item.RelativePath.Equals(item.FullRelativePath)))
                                                   .OrderBy(rI => rI.Index));
        }
        else
        {
            return null;
        }
    }
    public HashSet<RepoItem> GetSubFolders(RepoItem item)
    {

        if (fileRepo != null)
        {
            if (item.Root) return null;
            return Repo.Folders.Where(f => (f.Item.IsFolder) &&
                                                   !f.Item.Root &&
                                                   (f.Item.RelativePath.Equals(item.FullRelativePath)))
                                                   .OrderBy(rI => rI.Index).ToHashSet();
        }
        else
        {
            return null;
        }
    }
    private async void UploadFiles(IBrowserFile file)
    {
        // 262144000 bytes equals 250 * 1024 * 1024.
        long maxUploadFileSize = 262144000; // 250Mb

        if (file.Size > maxUploadFileSize)
        {
            notifyService.AddNotify(MyName, $"Размер файла превышает максимально допустимое значение (250 Мб)", Severity.Error, true, false, session.Username, session.Username);
            return;
        }
        if (fileRepo != null)
        {
            string relativePath = "";
            // Without a current folder the file goes to the repository's top level ("").
            if (manager.CurrentFolder != null)
            {
                relativePath = manager.CurrentFolder.Item.FullRelativePath;
            }
            var result = await fileRepo.AddFile(file, maxUploadFileSize, relativePath);
            if (result.Item1)
            {
                Snackbar.Add($"Файл добавлен в репозиторий", Severity.Success);
                await Repo.GetFiles(fileRepo, manager.CurrentFolder);
                Refresh();
            }
            else
            {
                Snackbar.Add("Не удается добавить файл в репозиторий: " + result.Item2, Severity.Error);
            }
        }
    }

    /// <summary>
    /// Shows a message only for a REPO_ENABLED_CHANGED event about this repository with a non-null
    /// Enabled; it re-renders for every event.
    /// </summary>
    private void OnRepoEnabledUpdate(object sender, EventArgs eArgs)
    {
        if ((eArgs is DataEventArgs) && (((DataEventArgs)eArgs).InternalEvent == INTERNAL_EVENT.REPO_ENABLED_CHANGED) && (((DataEventArgs)eArgs).EventData is Repository))
        {
            var data = (Repository)((DataEventArgs)eArgs).EventData;
            if ((fileRepo != null) && (data.Id == fileRepo.Id) && (data.Enabled != null))
                Snackbar.Add($"Репозиторий " + data.Name + " теперь " + ((bool)data.Enabled ? "доступен" : "недоступен"), Severity.Warning);
        }
        Refresh();
    }
    private void OnRepoEnabledDefined(object sender, EventArgs eArgs)
    {
        Refresh();
    }
}
