/*
 * Drives the task-launch panel: it loads or builds the current job, lets the user pick an OS and
 * command type, resolves the script a job refers to in a Windows or Linux repository, and
 * maintains the job's host list with filtering, search, paging and a bulk agent check. Most
 * methods share the fields job, typo, SelectedOS, Items, CurrentHost, startTime and selData.
 * OnSelectOS always finishes by calling OnSelectCommandType, which creates the job on demand and
 * fills its parameter. GetItems rebuilds Items from job.HostList, and the table, search and
 * selection code read that filtered list. Start times are kept as a time of day in startTime and
 * merged into job.StartTime by GetStartTime.
 */
using TASK_COPY = Welletec.GARVANEX.Console.Data.TASK_COPY;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.WinRepo;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using System.Linq;
using System.Security.AccessControl;
using static MudBlazor.Colors;
using static MudBlazor.CategoryTypes;
using static MudBlazor.Colors.Blue;
using Welletec.GARVANEX.PGSQL;
using System.Runtime.CompilerServices;
using Proto;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Microsoft.AspNetCore.DataProtection.KeyManagement;
using static Welletec.GARVANEX.Common.CommonData;
using StringBuilder = System.Text.StringBuilder;
using CMD = System.Text.RegularExpressions;

namespace Welletec.GARVANEX.Console.Components
{
  public partial class TaskLauncher : ComponentPlus, IDisposable
  {

    /// <summary>
    /// Lists the command types offered for an OS: empty when os is null, indexes 4, 5, 9 and 13 for
    /// Unix, and indexes 15 to 22 inclusive otherwise, in the enum collection's order with
    /// duplicate indexes dropped.
    /// </summary>
    private List<ConsoleCommandType?> commandList(OSType os)
    {
      var list = new List<ConsoleCommandType?>();
      if (os != null)
      {
        var ecol = new EnumObservableCollection(); // типы заданий
        ecol.ToObservableCollection<ConsoleCommandType>("", false); // only Index is read (aliased values repeat): lowering the first letter of Nothing's empty name throws

        if (os.Unix)
        {
          var commandCodes = new List<int>() { 4, 5, 9, 13 };
          foreach (var i in ecol.Items.Where(e => commandCodes.Contains(e.Index)).DistinctBy(e => e.Index).ToList())
            list.Add((ConsoleCommandType)i.Index);
        }
        else
          foreach (var i in ecol.Items.Where(e => e.Index >= 15 && e.Index <= 22).DistinctBy(e => e.Index).ToList())
            list.Add((ConsoleCommandType)i.Index);
      }

      return list;
    }

    #region текущее задание

    /// <summary>
    /// Builds the model for an existing task or a copy of one, and also sets SelectedOS and typo to
    /// match it. A copy is locked only for read-only users and is always set to start immediately.
    /// An existing task is also locked once its run state shows it has started.
    /// </summary>
    private TaskModel LoadJob(TaskCompleteInfo tInfo, TASK_COPY? taskCopy = null)
    {
      var Result = TaskModel.GetTaskModel(tInfo.TaskInfo, workSpace, session, taskCopy);

      SelectedOS = Result.OS;
      typo = Result.ConsoleCommandType;

      if (taskCopy != null)
      {
        Result.Locked = session.user.ReaderOnly;
        Result.FromSource = true;
      }
      else
      {
        var bstarted = !tInfo.TaskInfo.JustRunState.NoStarted();
        Result.Locked = session.user.ReaderOnly | bstarted;
        Result.FromSource = true;
      }

      if (taskCopy != null) Result.StartImmediately = true;

      if (Result.StartImmediately && !Result.Locked)
      {
        // The time of day comes from the task's StartTime, or from the current clock when none is
        // set.
        var tt = (Result.StartTime == null ? DateTime.Now : (DateTime)Result.StartTime).TimeOfDay;
        startTime = tt;
      }
      else
        startTime = (Result.StartTime == null ? DateTime.Now : (DateTime)Result.StartTime).TimeOfDay;

      // Hosts are occupied only for an editable job, and then when auto-occupy is on or the job is
      // composite.
      Result.OccupyHostsRequired = !Result.Locked && (OccupyHostsAuto || Result.Composite);

      return Result;
    }

    /// <summary>
    /// Only runs for a job that has been saved (TaskId above zero). It refreshes the command state,
    /// then reads the task again so that Locked follows the latest run state. The view is refreshed
    /// in every case.
    /// </summary>
    private async Task ReloadJob(string source, ConnectionResult con)
    {
      if (job != null && job.TaskId > 0)
      {
        CommonData.LogInfo(logger, "ReloadCompositeJob (" + source + ")");
        await job.GetTaskCommandStateAsync(session.pgEngine, con);
        // A read skipped by the once-a-second limit happens once the second has passed, so the
        // chain shows the last notified state.
        if (!job.GetComposite(con))
          _ = Task.Delay(1000).ContinueWith(_ => { if (!IsDisposed && job?.GetComposite() == true) Refresh($"ReloadJob({source}, trailing)"); });
        var getter = new TaskGetter(session.pgEngine, logger);
        // Only the first returned entry is used. When nothing comes back, Locked keeps its
        // previous value.
        var TaskInfoList = await getter.GetAllTasks(con, null, job.TaskId, 0);

        if (TaskInfoList.Count() > 0)
        {
          var tInfo = TaskInfoList[0].TaskInfo;
          var bstarted = tInfo.JustRunState.Started();
          job.Locked = session.user.ReaderOnly || bstarted;
        }
        _reloadJobLastTime = DateTime.Now;
      }
      Refresh($"ReloadJob({source})");
    }
    #endregion

    #region фильтр hosts
    private void OnHostSelect(bool sel, HostModel host)
    {
      host.IsSelected = sel;
      Refresh("OnHostSelect");
    }

    /// <summary>
    /// фильтр по статусу
    /// </summary>
    private bool StatusFilterGray { get; set; }
    /// <summary>
    /// Status filter flags. Together with StatusFilterGray, setting any of them turns
    /// HostStatusFilterOn on in GetItems.
    /// </summary>
    private bool StatusFilterInapplicable { get; set; }
    private bool StatusFilterWarning { get; set; }

    /// <summary>
    /// Recomputes FilterSuit for every job host and rebuilds Items ordered by OrderNum. If the
    /// semaphore is not acquired within one second the call does nothing. Exceptions are swallowed,
    /// so Items then keeps its last value.
    /// </summary>
    private async Task GetItems()
    {
      if (await _getItemsSemaphore.WaitAsync(1000))
      {
        try
        {
          if (job != null)
          {
            // This is true when any of the three status flags is set.
            HostStatusFilterOn = !(!StatusFilterGray && !StatusFilterInapplicable) || StatusFilterWarning;
            foreach (var k in job.HostList.Data.Keys)
            {
              if (job.HostList.Data.TryGetValue(k, out var host))
              {
                // With no filters active, every host passes.
                if (!HostStatusFilterOn && !job.HideInapplicable && !job.HideGray)
                {
                  host.FilterSuit = true;
                }
                else
                {
                  host.FilterSuit = true;

                  // The hide flags narrow the result with AND. The status flags that follow widen
                  // an empty result with OR, and only hosts that survived the hide flags reach
                  // them. For example, with HideGray and StatusFilterWarning set, a host in the
                  // default state that has warnings stays, and the same host without warnings is
                  // dropped.
                  if (job.HideInapplicable)
                    host.FilterSuit = host.IsApplicable;

                  if (job.HideGray)
                    host.FilterSuit = host.FilterSuit && host.State == default(HostState);

                  if (host.FilterSuit)
                  {
                    if (HostStatusFilterOn)
                    {
                      host.FilterSuit = false;

                      if (StatusFilterGray)
                        host.FilterSuit = host.State == HostState.StnUnknown;

                      if (StatusFilterInapplicable)
                        host.FilterSuit = host.FilterSuit || !host.IsApplicable;

                      if (StatusFilterWarning)
                        host.FilterSuit = host.FilterSuit || host.HasWarnings;
                    }
                  }
                }
              }
            }

            Items = job.HostList.Data.Values.Where(h => h.FilterSuit).OrderBy(h => h.OrderNum).ToList();
            GetVisibleItems();
          }
        }
        catch
        {
        }
        finally
        {
          _getItemsSemaphore.Release();
        }
      }
    }

    #endregion

    #region выбор ОС

    /// <summary>
    /// A null OS discards the job and its event subscriptions. A different OS creates the job if
    /// needed and clears its command type. Choosing the same OS only forces a reload. In every case
    /// the command-type step is rerun with the current typo.
    /// </summary>
    private async Task OnSelectOS(OSType os)
    {
      if (os == null)
      {
        typo = null;
        UnsubscribeFromJobEvents(job);
        job?.Close();
        job = null;
      }
      else if (SelectedOS.NotEqvail(os))
      {
        if (job == null)
        {
          job = TaskModel.GetTaskModel(workSpace, session, true);
          job.OccupyHostsRequired = OccupyHostsAuto;
          SubscribeOnJobEvents(job);
        }
        typo = null;
        job.ConsoleCommandType = null;
        job.OS = os;
      }
      SelectedOS = os;
      TaskCoreReload = true;
      Refresh("OnSelectOS");
      await OnSelectCommandType(typo);
    }
    #endregion

    #region выбор типа задания

    /// <summary>
    /// Sets typo and makes sure a subscribed job exists. When the command type changes, it clears
    /// the parameter, marks the job as new and resets selData. It then builds a missing parameter
    /// and validates. Saving or product loading runs in the background without being awaited.
    /// TaskCoreReload is cleared and a refresh issued even when an error is logged.
    /// </summary>
    private async Task OnSelectCommandType(ConsoleCommandType? cmd)
    {
      typo = cmd;
      try
      {
        if (job == null)
        {
          job = TaskModel.GetTaskModel(workSpace, session, true);
          job.OccupyHostsRequired = OccupyHostsAuto;
          SubscribeOnJobEvents(job);
        }
        TaskCoreReload = true;
        // The first render with TaskCoreReload set happens before the parameter is replaced. The
        // second render, after the replacement, shows the new parameter.
        await RefreshAsync("OnSelectCommandType*1", true);

        if (job.ConsoleCommandType.NotEqvail(cmd))
        {
          job.ConsoleCommandType = cmd;
          job.Parameter = null;
          job.NewTask = true;
          selData.Reset();
        }
        if (job.Parameter == null)
          job.Parameter = job.GetParameter(cmd);

        TaskCoreReload = true;
        await RefreshAsync("OnSelectCommandType*3", true);

        if (Autosave)
          _ = Task.Run(() => AutosaveOnSelectCommandType());
        else if (job.BoundedInstalledProducts)
          _ = Task.Run(() => LoadInstalledProducts());

        job.Validate(selData);
      }
      catch (Exception ex)
      {
        if (logger != null)
          CommonData.LogError(logger, $"OnSelectCommandType({cmd}) error: {ex.Message}");
      }
      TaskCoreReload = false;
      Refresh("OnSelectCommandType*3", true);
    }

    /// <summary>
    /// получить скрипты из Репозитория
    /// </summary>
    private HashSet<StorageItem> GetScripts(StorageItem Parent, int repoId = 0)
    {
      // Delegates the script listing to the Windows repository service.
      return winRepoSrv.GetScripts(Parent, repoId);
    }
    /// <summary>
    /// если не загружен, ищем в репозитории указанный по имени 
    /// </summary>
    public void GetWinRepoItem(LauncherPackage launchPackage, string fileName, StorageItemType itemType)
    {
      // The package's own repository is searched first. The service-wide lookup below runs only
      // when no repository is attached, so an attached repository that lacks the file leaves Item
      // unchanged.
      if (launchPackage.winRepo != null)
      {
        var (IsExist, wriItem) = launchPackage.winRepo.ContainsFile(fileName, itemType);
        if (IsExist)
        {
          launchPackage.Item = wriItem;
        }
      }
      if (launchPackage.Item == null && launchPackage.winRepo == null)
      {
        var wri = winRepoSrv?.GetRepoItem(fileName, itemType);
        if (wri?.Item2 != null)
        {
          // Item1 of the lookup result is the repository and Item2 is the item inside it.
          launchPackage.winRepo = wri?.Item1;
          launchPackage.Item = wri?.Item2;
        }
      }
    }
    /// <summary>
    ///  разбираемся со скриптом (linux)
    /// </summary>
    public void ParseLinuxScriptParameter(RunScriptParameter param, LauncherPackage launchPackage, bool ReadOnly)
    {
      // The script counts as uploaded unless it has no content and names a repository. In that
      // case the repository is looked up by name and id.
      param.Source = SCRIPT_SOURCE.ScriptUploaded;
      if (param.ScriptContent.Empty())
      {
        if (!param.RepoName.Empty())
        {
          launchPackage.linRepo = linRepoSrv?.GetRepoByIdName(param.RepoName, param.RepoId);
          param.Source = SCRIPT_SOURCE.ScriptRepository;
        }
      }
    }
    /// <summary>
    /// разбираемся со скриптом (win)
    /// </summary>
    public void ParseWinScriptParameter(RunScriptParameter param, LauncherPackage launchPackage, bool ReadOnly)
    {
      // Does nothing when ScriptName is empty. Inline content marks the script as uploaded.
      // Without content the script is searched in this order: the named repository, then the
      // repository of the selected package, then any repository through the service.
      StorageItem Item = null;
      if (!param.ScriptName.Empty())
      {
        if (param.ScriptContent.Empty())
        {
          if (!param.RepoName.Empty())
          {
            launchPackage.winRepo = winRepoSrv?.GetRepoByIdName(param.RepoName, param.RepoId);
          }
          if (launchPackage.winRepo == null)
          {
            // The selected package's repository is adopted only if the script is actually found
            // there.
            if (selData.Package.winRepo != null)
            {
              Item = selData.Package.winRepo.GetScript(selData.Package.Item, param.ScriptName);
              if (Item != null)
              {
                launchPackage.winRepo = selData.Package.winRepo;
              }
            }
          }
          else
          {
            Item = launchPackage.winRepo.GetScript(selData.Package.Item, param.ScriptName);
          }
          if (Item == null && launchPackage.winRepo == null)
          {
            var wri = winRepoSrv?.GetRepoItem(param.ScriptName, StorageItemType.script);
            launchPackage.winRepo = wri?.Item1;
            Item = wri?.Item2;
          }
          if (Item == null)
          {
            // A missing script is flagged and reported in selData. An editable job clears the
            // parameter. A read-only job instead gets a placeholder item carrying the name, so the
            // name can still be displayed.
            param.NotFound = true;
            param.NotFoundFilePath = param.ScriptName;
            selData.errorsm.Add($"Не найден в репозитории скрипт {param.ScriptName}");
            if (!ReadOnly)
            {
              param.Clear();
            }
            else if (!param.ScriptName.Empty())
            {
              Item = new StorageItem() { Type = StorageItemType.script, Name = param.ScriptName }; ;
            }
          }

          param.Source = SCRIPT_SOURCE.ScriptRepository;
        }
        else
          param.Source = SCRIPT_SOURCE.ScriptUploaded;

        // This overwrites the package item, with null when nothing was found and the job is
        // editable.
        launchPackage.Item = Item;
      }
    }

    #endregion

    #region правка списка хостов

    /// <summary>
    /// Clears a finished host search, leaves filter mode and switches the area's host manager into
    /// task mode with the given selection mode.
    /// </summary>
    private async Task EditHostList(bool selectRegim)
    {
      if (session.area.searchModel?.SearchCompleted ?? false)
      {
        session.area.searchModel?.ResetFilter();
      }
      session.area.manager.FilterMode = false;
      session.area.manager.SetTaskMode(selectRegim);
      Refresh("EditHostList");
    }
    #endregion

    #region
    /// <summary>
    /// Asks every job host, or every item in Items when there is no job, for system info by sending
    /// a GetSysInfo task to the agent actor on port 7181. Replies are collected through
    /// HostGetSysInfoChangeNotify, and a one-second timer decides when to stop.
    /// </summary>
    private async Task StartBigValidateHostList()
    {
      if (Items != null)
      {
        BigValidationStarted = true;
        await RefreshAsync();
        requestCount = 0;

        answers.Clear();
        timerTicks = 0;
        getSysInfoTimer = new SimpleTimer("TaskHostListValidateTimer");
        MonitorNotificator.HostGetSysInfoChangeNotify += OnGetSysInfoNotify;
        getSysInfoTimer.SetTimer(1000, OnGetSysInfoTimer);
        foreach (var h in job?.HostList.Data.Values.ToList() ?? Items)
        {
          Program._console.Send(
          PID.FromAddress(h.HostFullName + ":7181",
          "$1/AgentMessageDispather"),
          new SIMPLE_TASK { Type = CommandType.GetSysInfo }
          );
          requestCount++;
        }
        lock (getSysInfoTimerLock)
        {
          // Tick counting restarts only after all requests have been sent.
          timerTicks = 0;
        }
      }
    }

    /// <summary>
    /// Refreshes while answers arrive. Once the number of requests sent equals the job's host
    /// count, it counts ticks. After more than 15 ticks (about 16 seconds at the one-second
    /// interval) it stops the timer, unsubscribes, validates the job and clears
    /// BigValidationStarted.
    /// </summary>
    private void OnGetSysInfoTimer()
    {
      if (job != null)
      {
        if (answers.Count() > 0)
        {
          _ = RefreshAsync("OnGetSysInfoTimer");
        }
        lock (getSysInfoTimerLock)
        {
          if (requestCount == job.HostList.Count())
          {
            if (++timerTicks > 15)
            {
              getSysInfoTimer?.Stop("");
              MonitorNotificator.HostGetSysInfoChangeNotify -= OnGetSysInfoNotify;
              job.Validate(selData);
              BigValidationStarted = false;
            }
          }
        }
      }
      Refresh("OnGetSysInfoTimer");
    }
    /// <summary>
    /// Records only sys-info callbacks that belong to hosts in the current job.
    /// </summary>
    private void OnGetSysInfoNotify(object sender, EventArgs eargs)
    {
      if (job != null)
      {

        if (sender is CONSOLECALLBACK arg && arg.Type == ConsoleCallbackType.CncSysInfoValue)
        {
          if (job.HostList.Contains(arg.HostId))
          {
            answers.Add(arg.HostId);
          }
        }
      }
    }

    /// <summary>
    /// A null host gets an invisible style. The current host is highlighted ahead of selection,
    /// then selected and plain hosts are styled differently. The shared layout rules always come
    /// last.
    /// </summary>
    private string GetHostButtonStyle(HostModel host)
    {
      string style = "text-transform:none; width: 100%; height: 1.875rem; line-height:0.9; font-size: 0.8rem; display:flex; justify-content:start; text-align: start;";
      if (host == null) return "color: Transparent; background:Transparent; font-weight:400; " + style;

      var sel = host.IsSelected;
      var bCurr = false;
      if (job != null)
        if (CurrentHost != null)
          bCurr = (host.HostId == CurrentHost.HostId);

      if (bCurr)
      {
        return "font-weight:500; color:var(--mud-palette-info-darken); background:" + Blue.Lighten4 + "; " + style;
      }
      else
      {
        if (sel)
          return "text-transform:none; font-weight:500; color: var(--mud-palette-info); background:var(--mud-palette-info-hover); " + style;
        else
          return "text-transform:none; font-weight:400; color: black; background:Transparent; " + style;
      }
    }

    /// <summary>
    /// Makes the host current and sets it as HostInfoHost. OpenHostInfo then toggles the panel, so
    /// clicking the same host again while the panel is open closes it.
    /// </summary>
    private async Task HostButtonClick(HostModel host)
    {
      if (Items != null && job != null)
      {
        await SetCurrentHost(host, true);
        HostInfoHost = host;
        OpenHostInfo(host.HostId);
        await RefreshAsync();
      }
    }

    private async Task DeleteSelectedHosts()
    {
      job?.DeleteSelected();
      Refresh("DeleteSelectedHosts");
    }

    /// <summary>
    /// Only hosts in Items, the filtered list, are changed. Hosts hidden by the filters keep their
    /// selection.
    /// </summary>
    private async Task AllHostsSelect(bool allSelect)
    {
      if (Items != null)
      {
        await InvokeAsync(() =>
        {
          foreach (var h in Items)
          {
            h.IsSelected = allSelect;
          }
        });
      }
      Refresh("AllHostsSelect");
    }

    #endregion

    #region поиск хоста
    private MudTextField<string> SearchTextField { get; set; } = null;

    /// <summary>
    /// A GUID is matched exactly against AgentId, ignoring case. Any other text is matched as a
    /// substring of the host name. If nothing matches, a numeric string is tried as a HostId.
    /// filterSuit marks whether each hit is visible in Items. A single visible hit is navigated to
    /// directly without a refresh here, because SetCurrentHost refreshes.
    /// </summary>
    private async Task<List<HostFound>> SearchHost(string searchHostName, bool onEnter = false)
    {
      FoundHosts.Clear();
      SearchHostName = searchHostName.ToLower().TrimUndue();
      if (string.IsNullOrEmpty(SearchHostName))
      {
        ShowSearchHostMenu = false;
      }
      else if (job?.HostList != null)
      {
        if (Guid.TryParse(searchHostName, out _))
        {
          foreach (var foundHost in job.HostList.Data)
          {
            if (foundHost.Value.AgentId.Equals(searchHostName, StringComparison.InvariantCultureIgnoreCase))
            {
              FoundHosts.Add(new HostFound() { host = foundHost.Value });
            }
          }
        }
        else
        {
          foreach (var foundHost in job.HostList.Data)
          {
            if (foundHost.Value.HostFullName.ToLower().Contains(searchHostName, StringComparison.InvariantCultureIgnoreCase))
            {
              FoundHosts.Add(new HostFound() { host = foundHost.Value });

            }
          }
        }

        if (FoundHosts.Count() == 0)
        {
          if (Int32.TryParse(searchHostName, out int hostId))
          {
            if (job.HostList.Data.TryGetValue(hostId, out var host))
            {
              FoundHosts.Add(new HostFound() { host = host });
            }
          }
          if (FoundHosts.Count() == 0)
          {
            Snackbar.Add($"Не найден ПК {SearchHostName}", Severity.Error);
            return FoundHosts;
          }
        }

        if (Items.Count() > 0)
        {
          FoundHosts.ForEach(fh => fh.filterSuit = Items.Any(h => h.HostId == fh.host.HostId));

          if (FoundHosts.Count() == 1 && FoundHosts.First().filterSuit)
          {
            await SetCurrentHost(FoundHosts.First().host, onEnter, true);
            return FoundHosts;
          }
        }
      }
      Refresh();
      return FoundHosts;
    }

    private async Task SearchHostNameChanged(string e)
    {
      SearchHostName = e;
      Refresh();
    }

    private async Task ClearSearchHostMenu()
    {
      SearchHostName = string.Empty;
      FoundHosts.Clear();
      Refresh();
    }
    private async Task CloseSearchHostMenu()
    {
      ShowSearchHostMenu = false;
      FoundHosts.Clear();
      Refresh();
    }
    #endregion

    #region AddHost
    /// <summary>
    /// Copies the hosts selected in the area's host list into the job, skipping HostIds already
    /// present. HostListChanged is raised only when at least one host was added.
    /// </summary>
    public void AddSelectedToTask()
    {
      if (job != null && session.area.hostList != null)
      {
        if (session.area.hostList.SelectedCount() > 0)
        {
          int iadded = 0;
          foreach (var selected in session.area.hostList.Data.Values.Where(h => h.IsSelected).ToList())
          {
            if (!job.HostList.Data.ContainsKey(selected.HostId))
            {
              job.HostList.Add(new HostModel(selected));
              iadded++;
            }
          }
          if (iadded > 0)
          {
            job.HostListChanged();
          }
        }
      }
    }
    #endregion

    #region Filter

    /// <summary>
    /// Composite jobs always autosave, whatever the manager setting is.
    /// </summary>
    private bool Autosave => (manager != null && manager.Autosave) || (job != null && job.Composite);
    private TaskManager manager => session?.area?.taskManager;
    private bool LimitedProductList => (manager != null && manager.LimitedProductList);

    private async Task OpenStatusFilter()
    {
      StatusFilterIsOpened = !StatusFilterIsOpened;
      Refresh("OpenStatusFilter");
    }
    private async Task CloseStatusFilter()
    {
      StatusFilterIsOpened = false;
      await RefreshRenderAsync(HostListRender);
    }
    /// <summary>
    /// Clears all status flags and closes the filter, then recomputes Items before re-rendering the
    /// host list.
    /// </summary>
    private async Task ResetStatusFilter()
    {
      StatusFilterGray = false;
      StatusFilterInapplicable = false;
      StatusFilterWarning = false;
      HostStatusFilterOn = false;
      StatusFilterIsOpened = false;
      await GetItems();
      await RefreshRenderAsync(HostListRender);
    }
    #endregion

    #region таблица
    private void OnDateChanged(DateTime? e)
    {
      if (job != null)
      {
        job.StartTime = e;
        Refresh();
      }
    }

    /// <summary>
    /// Stores the picked time, merges it into job.StartTime and puts focus back on the time input.
    /// </summary>
    private async Task OnTimeChanged(TimeSpan? e)
    {
      startTime = e;
      GetStartTime();
      await RefreshAsync();
      await JsService.JsRuntime.InvokeVoidAsyncIgnoreErrors("elementFocus", "atGivenTime");
      Refresh();
    }
    /// <summary>
    /// pageIndex is 1-based, while the table navigates by a 0-based page.
    /// </summary>
    private void GotoPage(int pageIndex)
    {
      if (HostTable == null) return;
      currentPage = pageIndex;
      HostTable.NavigateTo(pageIndex - 1);
      Refresh();
    }

    /// <summary>
    /// Without navigation, or for a null host, the host just becomes current. With navigation, the
    /// table moves to the host's page and scrolls to its row, and the host becomes current only if
    /// the table holds it after paging. When there is no table the current host is cleared.
    /// </summary>
    private async Task SetCurrentHost(HostModel host, bool onClick, bool navigate = false)
    {
      if (job != null && Items != null && Items.Count() > 0)
      {
        if (!navigate || host == null)
        {
          CurrentHost = host;
        }
        else if (HostTable is not null)
        {
          // With 20 rows per page, index 45 gives page index 2 and row 5, so page 3 is shown.
          var idx = Items.IndexOf(host);
          var pageIndex = idx / rowsPerPage;
          var rowIndex = idx - pageIndex * rowsPerPage;
          GotoPage(pageIndex + 1);

          if (HostTable.ContainsItem(host))
          {
            HostTable.SetSelectedItem(host);
            CurrentHost = host;
            await RefreshAsync();
            await JsService.JsRuntime.InvokeVoidAsyncIgnoreErrors("ScrollTableToRow", "host_table", HostTable.ItemSize, rowIndex);
            await JsService.JsRuntime.InvokeVoidAsyncIgnoreErrors("Table_ScrollIntoView", "host_table", $"{host.HostId}");
          }
        }
        else CurrentHost = null;
      }
      if (onClick)
      {
        ShowSearchHostMenu = false;
      }
      Refresh();
    }
    #endregion

    #region информация о хосте
    /// <summary>
    /// Hides the panel when it is already showing this host. Otherwise it shows the panel only if
    /// HostInfoHost is set.
    /// </summary>
    private void OpenHostInfo(int HostId)
    {
      if (HostInfoVisible && HostInfoHost != null && HostInfoHost.HostId == HostId)
      {
        HostInfoVisible = false;
      }
      else
      {
        if (HostInfoHost != null)
          HostInfoVisible = true;
        else
          HostInfoVisible = false;
      }
      Refresh("OpenHostInfo");
    }
    private void CloseHostInfo()
    {
      HostInfoVisible = false;
      Refresh("CloseHostInfo");
    }
    #endregion

    #region Запуск
    /// <summary>
    /// Only for scheduled jobs: it takes the date of job.StartTime, or today, and adds startTime as
    /// the time of day. For example, a start at 09:00 with startTime 17:30 becomes 17:30 on that
    /// date.
    /// </summary>
    private void GetStartTime()
    {
      if (job != null)
      {
        if (!job.StartImmediately)
        {
          var dt = DateTime.Now.Date;
          // With no time chosen, the default is the next full hour, so 14:37 gives 15:00. During
          // hour 23 the span is 24 hours, which lands on the next midnight.
          var tm = startTime ?? new TimeSpan(DateTime.Now.Hour + 1, 0, 0);
          if (job.StartTime == null)
            dt = dt.AddMinutes(tm.TotalMinutes);
          else
          {
            dt = (DateTime)job.StartTime;
            dt = dt.Date.AddMinutes(tm.TotalMinutes);
          }
          job.StartTime = dt;
        }
      }
    }

    /// <summary>
    /// Seconds from now until the scheduled start. The value is negative once that time has passed
    /// and 0 for immediate jobs.
    /// </summary>
    private double SecondsForStart()
    {
      if (job != null && !job.StartImmediately)
      {
        GetStartTime();
        return ((job.StartTime == null ? DateTime.Now : (DateTime)job.StartTime) - DateTime.Now).TotalSeconds;
      }
      return 0;
    }

    /// <summary>
    /// Scheduled jobs due within a minute, or already overdue, get the Secondary colour. Everything
    /// else gets Dark.
    /// </summary>
    private Color GetTimeColor()
    {
      if ((job != null) && (!job.StartImmediately))
      {
        GetStartTime();
        if (SecondsForStart() < 60)
          return Color.Secondary;
      }
      return Color.Dark;
    }

    #endregion


  }
}
