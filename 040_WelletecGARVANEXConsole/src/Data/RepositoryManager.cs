/*
 * Keeps the console's list of repository settings buffers in step with the settings service and
 * the workspace, and tracks repository mount windows. Update events from the Linux, Windows and
 * file repository services run UpdateBuffersList to rebuild the buffers, then GetEnabled to
 * refresh their enabled state and raise UpdateNotify. Workspace add and remove messages also
 * adjust the buffers. This console's own mount window is held in one record, and windows reported
 * through the workspace, including other users' windows, are held in a list. Handlers attached in
 * the constructor are detached in Dispose.
 */
using System.Collections.Concurrent;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoSettings;

namespace Welletec.GARVANEX.Console.Data;

public class RepositoryManager : IDisposable
{
    public event EventHandler UpdateNotify;
    public event EventHandler MountWindowNotify;

    /// <summary>
    /// Buffers are keyed by their slot number Num, not by repository Id, so lookups by Id go
    /// through Find.
    /// </summary>
    public ConcurrentDictionary<int, RepositorySettingsBuf> buffers { get; set; } = [];
    /// <summary>
    /// Serialises the find-then-add pass in UpdateBuffersList, because the dictionary alone does
    /// not make that sequence atomic.
    /// </summary>
    public object bufferLock = new();

    public RepoItem CurrentFolder { get; set; }
    public bool CurrentUnix { get; set; } = false;

    readonly ILoggerFactory loggerFactory;
    readonly IHttpClientFactory httpClientFactory;
    readonly RepositorySettingsService repoSettingsService;
    readonly WorkSpace workSpace;
    readonly LinRepositoryService linRepoSrv;
    readonly WinRepositoryService winRepoSrv;
    readonly ConsoleFileRepoService fileRepoSrv;
    private EventHandler mountWindowOpenHandler;
    private EventHandler mountWindowCloseHandler;
    ILogger logger;

    /// <summary>
    /// This console's own mount window; a RepoID of -1 means none is open.
    /// </summary>
    private RepoMountWindow repoMountWindow = new(-1, "");
    /// <summary>
    /// Windows announced through workspace open and close messages, each identified by repository
    /// id plus user name.
    /// </summary>
    private List<RepoMountWindow> repoMountWindows = [];

    public RepositoryManager(RepositorySettingsService repoSettingsService, WorkSpace _workSpace, LinRepositoryService linRepoSrv,
        WinRepositoryService winRepoSrv, ConsoleFileRepoService fileRepoSrv, ILoggerFactory loggerFactory, IHttpClientFactory httpClientFactory)
    {
        this.loggerFactory = loggerFactory;
        this.httpClientFactory = httpClientFactory;
        // The logger stays null when no factory is given, so every use goes through the
        // null-conditional operator.
        logger = loggerFactory?.CreateLogger<RepositoryManager>();
        this.repoSettingsService = repoSettingsService;
        workSpace = _workSpace;
        this.linRepoSrv = linRepoSrv;
        this.winRepoSrv = winRepoSrv;
        this.fileRepoSrv = fileRepoSrv;
        workSpace.RepoRemovedNotify += OnWorkSpaceRepoRemovedNotify;
        workSpace.RepoAddNotify += OnWorkSpaceRepoAddNotify;
        // The lambdas are stored in fields so that Dispose can detach the same delegate instances.
        workSpace.RepoMountWindowOpenNotify += mountWindowOpenHandler = (object sender, EventArgs eArgs) =>
        {
            if (eArgs is DataEventArgs dataEArgs && dataEArgs.EventData is int repoId)
            {
                repoMountWindows.Add(new RepoMountWindow(repoId, dataEArgs.Username));
            }
        };
        workSpace.RepoMountWindowCloseNotify += mountWindowCloseHandler = (object sender, EventArgs eArgs) =>
        {
            if (eArgs is DataEventArgs deArgs && deArgs.EventData is int repoId)
            {
                repoMountWindows.RemoveAll(mw => mw.RepoID == repoId && mw.Username == deArgs.Username);
            }
        };

        // Each repository service is optional, and a null service is simply not subscribed.
        if (linRepoSrv != null)
        {
            linRepoSrv.RepoUpdateNotify += OnRepoUpdate;
            linRepoSrv.RepoEnabledChangedNotify += OnRepoEnabledUpdate;
        }

        if (winRepoSrv != null)
        {
            winRepoSrv.RepoUpdateNotify += OnRepoUpdate;
            winRepoSrv.RepoEnabledChangedNotify += OnRepoEnabledUpdate;
            winRepoSrv.OverwriteSettingsRequiredNotify += OnRepoOverwriteSettingsRequired;
        }

        if (fileRepoSrv != null)
        {
            fileRepoSrv.RepoUpdateNotify += OnRepoUpdate;
            fileRepoSrv.RepoEnabledChangedNotify += OnRepoEnabledUpdate;
        }
    }

    public void Dispose()
    {
        workSpace.RepoRemovedNotify -= OnWorkSpaceRepoRemovedNotify;
        workSpace.RepoAddNotify -= OnWorkSpaceRepoAddNotify;
        workSpace.RepoMountWindowOpenNotify -= mountWindowOpenHandler;
        workSpace.RepoMountWindowCloseNotify -= mountWindowCloseHandler;

        if (linRepoSrv != null)
        {
            linRepoSrv.RepoUpdateNotify -= OnRepoUpdate;
            linRepoSrv.RepoEnabledChangedNotify -= OnRepoEnabledUpdate;
        }

        if (winRepoSrv != null)
        {
            winRepoSrv.RepoUpdateNotify -= OnRepoUpdate;
            winRepoSrv.RepoEnabledChangedNotify -= OnRepoEnabledUpdate;
            winRepoSrv.OverwriteSettingsRequiredNotify -= OnRepoOverwriteSettingsRequired;
        }

        if (fileRepoSrv != null)
        {
            fileRepoSrv.RepoUpdateNotify -= OnRepoUpdate;
            fileRepoSrv.RepoEnabledChangedNotify -= OnRepoEnabledUpdate;
        }
    }

    /// <summary>
    /// Returns true only while no window is recorded here, because RepoID is negative.
    /// </summary>
    public bool MountWindowEnabled()
    {
        return repoMountWindow.RepoID < 0;
    }

    /// <summary>
    /// Only the first window found for the id is checked, and it counts as busy only for a
    /// different user. For example, if repo 5 is held by "ann", a request from "bob" gets (true,
    /// "ann") and a request from "ann" gets (false, "").
    /// </summary>
    public (bool busy, string whois) MountWindowBusy(int repoId, string username)
    {
        RepoMountWindow mw = repoMountWindows.Find(mw => mw.RepoID == repoId);
        if (mw != null)
        {
            if (mw.Username != username) return (true, mw.Username);
        }
        return (false, string.Empty);
    }

    /// <summary>
    /// Records the window locally and raises MountWindowNotify with a null sender. It broadcasts to
    /// the workspace only for a positive id, so an id of 0 or below changes local state without
    /// telling others.
    /// </summary>
    public void BusyMountRepo(int id, string user)
    {
        repoMountWindow.RepoID = id;
        repoMountWindow.Username = user;

        MountWindowNotify?.Invoke(null, EventArgs.Empty);
        if (id > 0)
        {
            workSpace.NotifyPlease(this, new DataEventArgs(INTERNAL_EVENT.REPO_MOUNT_WINDOW_OPEN, id, user));
        }
    }


    /// <summary>
    /// Resetting RepoID to -1 makes MountWindowEnabled return true again. The close message is sent
    /// only for a positive id.
    /// </summary>
    public void FreeMountRepo(int id, string user)
    {
        repoMountWindow.RepoID = -1;
        repoMountWindow.Username = string.Empty;
        MountWindowNotify?.Invoke(null, EventArgs.Empty);
        if (id > 0)
        {
            workSpace.NotifyPlease(this, new DataEventArgs(INTERNAL_EVENT.REPO_MOUNT_WINDOW_CLOSE, id, user));
        }

    }
    /// <summary>
    /// The rebuild finishes before GetEnabled runs, so enabled state is queried on the refreshed
    /// buffers.
    /// </summary>
    public async void OnRepoUpdate(object sender, EventArgs eArgs)
    {
        await UpdateBuffersList("RepositoryManager.OnRepoUpdate");
        await GetEnabled("RepositoryManager.OnRepoUpdate");
    }

    public async void OnRepoEnabledUpdate(object sender, EventArgs eArgs)
    {
        if (eArgs is DataEventArgs deArgs)
        {
            if (deArgs.InternalEvent == INTERNAL_EVENT.REPO_ENABLED_CHANGED)
            {
                if (deArgs.EventData is Repository repo)
                {
                }
            }
        }
    }

    /// <summary>
    /// The sender itself carries the settings to save under the "console" user. The settings
    /// service is updated only when the save returns a positive id.
    /// </summary>
    public void OnRepoOverwriteSettingsRequired(object sender, EventArgs eArgs)
    {
        if (sender != null && sender is RepositorySettings settings)
        {
            int id = workSpace.PgEngine.SaveRepositorySettings(settings, "console");
            if (id > 0)
            {
                repoSettingsService.UpdateSettings(id, settings);
            }
        }
    }

    /// <summary>
    /// Reacts only if a buffer with the removed id exists. It then drops every buffer whose
    /// settings are marked Removed, not only that one, and notifies listeners.
    /// </summary>
    private void OnWorkSpaceRepoRemovedNotify(object sender, EventArgs eArgs)
    {
        if (eArgs is DataEventArgs deArgs)
        {
            if (deArgs.EventData is int repoId)
            {
                RepositorySettingsBuf buf = buffers.Values.ToList().Find(r => r.Id == repoId);
                if (buf != null)
                {
                    foreach (KeyValuePair<int, RepositorySettingsBuf> pair in buffers)
                    {
                        if (pair.Value.repoSettings.Removed) buffers.TryRemove(pair);
                    }
                    UpdateNotify?.Invoke(sender, eArgs);
                }
            }
        }
    }

    /// <summary>
    /// Handles only ids that are not buffered yet. It rebuilds only if the settings service already
    /// holds that id, and otherwise logs a warning. UpdateNotify is raised in both cases.
    /// </summary>
    private async void OnWorkSpaceRepoAddNotify(object sender, EventArgs eArgs)
    {
        if (eArgs is DataEventArgs deArgs)
        {
            if (deArgs.EventData is int repoId)
            {
                RepositorySettingsBuf addedRepoBuf = buffers.Values.ToList().Find(r => r.Id == repoId);
                if (addedRepoBuf == null)
                {
                    RepositorySettings newSettings = repoSettingsService.ReposSettings.Values.ToList().Find(r => r.Id == repoId);
                    if (newSettings != null)
                    {
                        await UpdateBuffersList("RepositoryManager.OnWorkSpaceRepoAddNotify");
                    }
                    else
                    {
                        logger?.LogWarning($"RepoManager.OnWorkSpaceRepoAddNotify: Get ADD message, but not found settings for id = {repoId}");
                    }
                    UpdateNotify?.Invoke(sender, eArgs);
                }
            }
        }
    }

    public void Clear()
    {
        buffers.Clear();
    }


    /// <summary>
    /// Scans a snapshot of the values and returns null when no buffer has that Id.
    /// </summary>
    public RepositorySettingsBuf Find(int id)
    {
        return buffers.Values.ToList().Find(buf => buf.Id == id);
    }

    /// <summary>
    /// Runs in two phases. First, on a worker thread and under bufferLock, it walks the service's
    /// settings, adding buffers for new ids and refreshing existing ones while skipping removed
    /// entries. Errors there are logged with the source tag and not rethrown. Second, after the
    /// await and outside the lock, it prunes buffers whose settings are Removed or whose Id the
    /// service no longer knows.
    /// </summary>
    public async Task UpdateBuffersList(string source)
    {
        await Task.Run(() =>
        {
            try
            {
                lock (bufferLock)
                {
                    // Ordering by Id makes slot numbers rise with repository Id when several
                    // repositories are added in one pass.
                    foreach (KeyValuePair<int, RepositorySettings> pair in from r in repoSettingsService.ReposSettings orderby r.Value.Id select r)
                    {
                        RepositorySettings settings = pair.Value;
                        if (!settings.Removed)
                        {
                            RepositorySettingsBuf buf = Find(settings.Id);
                            if (buf == null)
                            {
                                AddRepoBuffer(settings);
                            }
                            else
                            {
                                buf.UpdateSettings(settings);
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                logger?.LogError("RepositoryManager.UpdateBuffersList error(" + source + "): " + e.Message);
            }
        });
        // Removing entries from a ConcurrentDictionary while enumerating it is permitted.
        foreach (var b in buffers)
        {
            RepositorySettingsBuf buf = b.Value;
            if (buf.repoSettings.Removed || !repoSettingsService.Any(buf.repoSettings.Id))
            {
                buffers.TryRemove(b);
            }
        }
    }

    public RepositorySettingsBuf currentBuf { get; set; }

    public RepositorySettingsBuf AddRepoBuffer(RepositorySettings settings)
    {
        // The slot is the highest existing Num plus one, or 0 when the dictionary is empty. For
        // example, slots 0, 1 and 4 give 5, so gaps left by removals are not reused.
        int num = buffers.Count() == 0 ? 0 : buffers.Max(buf => buf.Value.Num) + 1;
        buffers.TryAdd(num, new RepositorySettingsBuf(settings, num));
        // Returns the buffer found under num after the add attempt, or null if that slot is empty.
        if (buffers.TryGetValue(num, out RepositorySettingsBuf newBuf)) return newBuf;
        else return null;
    }

    /// <summary>
    /// Awaits each buffer's settings in turn, then raises a single UpdateNotify with this manager
    /// as sender.
    /// </summary>
    public async Task GetEnabled(string source)
    {
        foreach (KeyValuePair<int, RepositorySettingsBuf> pair in buffers)
        {
            RepositorySettingsBuf buf = pair.Value;
            await buf.repoSettings.GetEnabled("RepoManager.GetEnabled(" + source + ")");
        }
        UpdateNotify?.Invoke(this, EventArgs.Empty);
    }
}

/// <summary>
/// A console-side buffer holding the object returned by RepositorySettings.Copy or NewSettings,
/// always flagged with Buf set to true, together with its slot number and UI state flags.
/// </summary>
public class RepositorySettingsBuf
{
    public RepositorySettingsBuf Source { get; set; } = null;
    public int Num { get; set; }
    public int Id
    {
        // Gives 0 when the buffer has no settings.
        get { return repoSettings == null ? 0 : repoSettings.Id; }
    }
    public bool Saved
    {
        get { return repoSettings != null && repoSettings.Saved; }
    }

    public bool Connected
    {
        // Requires both Enabled and Use to be true, so a null Enabled counts as not connected.
        get { return repoSettings != null && repoSettings.Enabled == true && repoSettings.Use == true; }
    }

    public bool? Enabled
    {
        get { return repoSettings?.Enabled; }
    }

    public string Name
    {
        get { return repoSettings == null ? "EMPTY SETTINGS" : repoSettings.Name; }
    }

    public bool DeleteProcessed { get; set; } = false;
    public bool DetailProcessed { get; set; } = false;


    public RepositorySettings repoSettings { get; set; } = null;

    public bool Details { get; set; } = false;
    public bool Updated { get; set; } = false;
    public bool Reconnected { get; set; } = false;

    /// <summary>
    /// Индекс названия в общем списке наименований репозиториев
    /// </summary>
    public int Index { get; set; } = 0;


    /// <summary>
    /// Both constructors mark the held settings with Buf so they can be told apart from the
    /// service's own entries.
    /// </summary>
    public RepositorySettingsBuf(RepositorySettings source, int num)
    {
        Num = num;
        repoSettings = RepositorySettings.Copy(source);
        repoSettings.Buf = true;
    }

    /// <summary>
    /// Builds fresh settings of the given repository type instead of taking them from the service.
    /// </summary>
    public RepositorySettingsBuf(REPO_TYPE repoType, ILoggerFactory loggerFactory, HttpClient client, int num, bool welletec = false)
    {
        Num = num;
        repoSettings = RepositorySettings.NewSettings(repoType, loggerFactory, client, welletec);
        repoSettings.Buf = true;
    }

    /// <summary>
    /// Replaces the whole settings object, so changes made to the previous object no longer show
    /// through this buffer.
    /// </summary>
    public void UpdateSettings(RepositorySettings source)
    {
        repoSettings = RepositorySettings.Copy(source);
        repoSettings.Buf = true;
    }

    public object SettingsComponent;
}

/// <summary>
/// Pairs a repository id with the user who has its mount window open.
/// </summary>
public class RepoMountWindow
{
    public int RepoID { get; set; }
    public string Username { get; set; }
    public RepoMountWindow(int id, string user)
    {
        RepoID = id;
        Username = user;
    }
}
