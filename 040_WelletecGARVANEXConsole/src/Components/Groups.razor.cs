/*
 * Renders a groups panel with a header of domain-sync, add, edit, delete and search controls above
 * a table of groups with checkboxes, right-click menus and shift-range selection. The rows come
 * from the shared dictionary session.area.groupList.Data. GetItems rebuilds the Items list from it
 * using the dynamic-group, Id -100, personal-author and name-filter rules, and most actions and
 * event handlers call GetItems then Refresh so the table follows the dictionary. OnInitialized
 * subscribes to group-list, manager, settings and arrow-key events, and Dispose removes the same
 * handlers, so the two lists must be kept in step. Database work opens a pgEngine connection per
 * action, and successful removals and edits pass the affected group's former hosts to host
 * monitoring.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Console.Data.Model;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.WinRepo;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Extensions;
using MudBlazor.Interfaces;
using MudBlazor.State;
using MudBlazor.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Components;

/// <summary>
/// Blazor component built on ComponentPlus. session, workSpace, Snackbar, notifyService,
/// loggerFactory, MyName, NoConnect, Refresh and RefreshAsync are not declared in this class, so
/// they come from the base. The base Dispose is overridden and called first.
/// </summary>
public class Groups : ComponentPlus, IDisposable
{
    /// <summary>
    /// Optional task context. When it is non-null, OnParametersSet switches the component into task
    /// mode (TaskRegim), which disables deleting, editing and the row context-menu items.
    /// </summary>
    [Parameter] public TaskModel job { get; set; }
    /// <summary>
    /// Used after a successful group removal or edit. It receives the ids of hosts that belonged to
    /// the group before the change, so their group membership is recomputed.
    /// </summary>
    [Inject] private IHostMonitoring hostMonitorService { get; set; } = null;
    /// <summary>
    /// Set to true just before GetHostnameIntersect runs its query and render, and set back to
    /// false once the results are collected. A failed connection returns before it is set.
    /// </summary>
    private bool GetHostnameIntersectProcessed { get; set; } = false;
    /// <summary>
    /// One row of the hostname_intersection query. Name holds the pattern column and Count holds
    /// host_count. CreateHostnameCoincidenceGroups turns only rows with IsSelected set into groups.
    /// </summary>
    public class Coincidence
    {
        public bool IsSelected { get; set; }
        public string Name { get; set; } = string.Empty;
        public int Count { get; set; } = 0;
    }
    /// <summary>
    /// Filled by GetHostnameIntersect, which clears it first. ShowExtendedMenu also clears it when
    /// the extended panel opens, so stale results do not carry over.
    /// </summary>
    private List<Coincidence> coincidences = new List<Coincidence>();    
    /// <summary>
    /// Task mode flag. OnParametersSet only ever sets it to true, so once an instance has received
    /// a job it stays in task mode even if job later becomes null.
    /// </summary>
    private bool TaskRegim = false;

    public bool Label_Switch1 { get; set; } = false;
    public bool Label_Switch2 { get; set; } = false;

    /// <summary>
    /// Controls whether the select-all header checkbox is drawn. It also controls whether selection
    /// counts in GetButtonColor and GetButtonStyle. It defaults to true and is flipped by
    /// SwitchSelectedRegim or OnSelectedRegimChanged.
    /// </summary>
    private bool SelectedRegim { get; set; } = true;
    private string FindGroupName { get; set; } = "";
    private bool _showExtended { get; set; } = false;
    /// <summary>
    /// When false, GetItems hides the group whose Id is -100. It is changed locally by
    /// SeparateServerAgents after a successful save, and by OnSettingsUpdated when another user
    /// saves the setting.
    /// </summary>
    private bool _serverAgentsSeparate { get; set; } = false;
    /// <summary>
    /// When false, GetItems hides groups with Dynamic set. CreateHostnameCoincidenceGroups forces
    /// it to true before it adds the groups it creates.
    /// </summary>
    private bool _dynamicGroupsVisible { get; set; } = false;
    public bool _isOpen;
    private int Index = -1;
    /// <summary>
    /// Consulted only by GetButtonColor. Membership uses GroupModel's equality, so a different
    /// instance for the same group matches only if GroupModel defines equality that way.
    /// </summary>
    public HashSet<GroupModel> selectedGroups { get; set; } = new HashSet<GroupModel>();

    private MudTheme Theme = new MudTheme();
    private bool resetValueOnEmptyText;
    private bool coerceText;
    private bool coerceValue;
    private string value1;
    private string value2;
    private MudRender SearchGroupRender;
    private MudMenu SearchMenu;

    private bool _selectionGroupsVisible { get; set; } = false;
    private object locker = new();
    /// <summary>
    /// The visible rows, ordered by SortName. This list is the table's item source and the sequence
    /// used for arrow-key navigation and shift-range selection. GetItems replaces it as a whole
    /// rather than editing it in place.
    /// </summary>
    private List<GroupModel> Items = new List<GroupModel>();
    /// <summary>
    /// Fallback for Items when the group list is unavailable. This one instance is reused each time
    /// that happens.
    /// </summary>
    private List<GroupModel> EmptyRet = new List<GroupModel>();

    private bool dense = false;
    private bool hover = true;
    private bool striped = false;
    private bool bordered = false;
    private bool fixed_header = true;

    [Inject] private NavigationManager navigator { get; set; } = null;
    [Inject] IDialogService DialogService { get; set; } = null;
    /// <summary>
    /// Filled by the reference capture in BuildRenderTree. It is null before the first render, so
    /// the keyboard handlers check it before setting SelectedItem.
    /// </summary>
    MudTable<GroupModel> GroupTable;

    /// <summary>
    /// Flips _isOpen. It does not call Refresh, so the change shows only on the next render.
    /// </summary>
    public void ToggleOpen()
	{
		if (_isOpen)
			_isOpen = false;
		else
			_isOpen = true;
		return;
	}

	/// <summary>
	/// Entry point called from JavaScript with an element id and a user name. It forwards both to
	/// JSNotificator.jsArrowKeyDown, tagged with the "Groups" action. Because the method is async
	/// void, the JavaScript caller cannot await it or see its exceptions.
	/// </summary>
	[JSInvokable]
	public static async void ArrowKeyDownGroups(string id, string username)
	{
		await JSNotificator.jsArrowKeyDown(id, "Groups", username);
	}

	private bool regimFilter { get; set; }
	/// <summary>
	/// Moves the selection to the row whose group id is given as text. Empty or non-numeric ids and
	/// ids not present in Items are ignored, so a group hidden by GetItems cannot be reached this
	/// way. A found row is selected in the table and then handled exactly like a button click,
	/// including shift-range selection.
	/// </summary>
	private async void OnArrowKeyDown(string Id)
	{
		if (StringExtensions.Empty(Id)) return;

		if (Int32.TryParse(Id, out int GroupId))
		{
			GroupModel group = Items.Find(g => g.Id == GroupId);
			if (group != null && GroupTable != null)
			{
				GroupTable.SelectedItem = group;
				await GroupButtonClick(group);
			}
		}
	}

    /// <summary>
    /// Only turns task mode on. A null job leaves TaskRegim as it was.
    /// </summary>
    protected override void OnParametersSet()
    {
        if(job != null)
		{
            TaskRegim = true;
        }
    }

    /// <summary>
    /// Subscribes to events before the first GetItems. This way Items is filled for the first
    /// render and later group-list changes already reach the handlers. Each subscription here has a
    /// matching removal in Dispose.
    /// </summary>
    protected override void OnInitialized()
	{
        MyName = "Группы";
		regimFilter = false;
		workSpace.SettingsUpdatedNotify += OnSettingsUpdated;
		// The group-list and manager events are wired only when a group list exists. A session
		// without one still gets settings and arrow-key notifications.
		if (session?.area?.groupList != null)
		{
			session.area.groupList.ReloadNotify += OnReloadGroupList;
			session.area.groupList.SelectorNotify += RefreshRequired;
			session.area.groupList.UpdateNotify += RefreshRequired;
			session.area.groupList.GroupAddedNotify += OnGroupAdded;
			session.area.groupList.GroupRemovedNotify += OnGroupRemoved;
			session.area.groupList.GroupChangedNotify += OnGroupChanged;
            if (session.area.manager != null)
            {
                session.area.manager.ShiftDownNotify += RefreshRequired;
            }
        }

		// JSNotificator's event is static, so it keeps a reference to this component until Dispose
		// removes the handler.
		JSNotificator.ArrowKeyDownNotify += OnArrowKeyDownNotify;
		GetItems();
	}

	/// <summary>
	/// Reacts only to notifications whose sender is the string "Groups", whose arguments are
	/// DataEventArgs for this session's user, and whose payload is a string id. Events for other
	/// panels or other users pass through untouched.
	/// </summary>
	private void OnArrowKeyDownNotify(object sender, EventArgs eargs)
	{
		if (sender is string action && action == "Groups")
		{
			if (eargs is DataEventArgs ide)
			{
				if (ide != null && ide.Username == session.Username)
				{
					if (ide.EventData is string Id)
					{
					}
				}
			}
		}
	}

    /// <summary>
    /// Calls the base Dispose first, then removes the handlers added in OnInitialized. Group-list
    /// and manager handlers are removed only while the area is not disposed. The workspace and
    /// JSNotificator handlers are always removed.
    /// </summary>
    public override void Dispose()
	{
		base.Dispose();
		workSpace.SettingsUpdatedNotify -= OnSettingsUpdated;
		JSNotificator.ArrowKeyDownNotify -= OnArrowKeyDownNotify;
		if (session?.area != null)
		{
			if (!session.area.IsDisposed)
			{
				if (session.area.groupList != null)
				{
					session.area.groupList.ReloadNotify -= OnReloadGroupList;
					session.area.groupList.SelectorNotify -= RefreshRequired;
					session.area.groupList.UpdateNotify -= RefreshRequired;
					session.area.groupList.GroupAddedNotify -= OnGroupAdded;
					session.area.groupList.GroupRemovedNotify -= OnGroupRemoved;
					session.area.groupList.GroupChangedNotify -= OnGroupChanged;
				}
				if (session.area.manager != null)
				{
					session.area.manager.ShiftDownNotify -= RefreshRequired;
				}
			}
		}
	}

	/// <summary>
	/// Inverts the selection mode and re-renders, which shows or hides the select-all header
	/// checkbox and changes how selected rows are styled.
	/// </summary>
	private void SwitchSelectedRegim()
	{
		SelectedRegim = !SelectedRegim;
		Refresh();
	}

	/// <summary>
	/// Stores the selection-groups visibility on the group list. When hiding, a current group that
	/// is a selection group is replaced by the Common group, so the current group never points at
	/// something being hidden. Items are rebuilt even when there is no group list.
	/// </summary>
	private void ShowSelectionGroups(bool vis)
	{
        if (session?.area?.groupList != null)
        {
            _selectionGroupsVisible = vis;
		    if (!_selectionGroupsVisible)
		    {
			    if (session?.area?.groupList?.CurrentGroup != null && session.area.groupList.CurrentGroup.Selection)
			    {
					session.area.groupList.SetCurrentGroup(session.area.groupList.Common);
                }
		    }
		    session.area.groupList.SelectionGroupsVisible = _selectionGroupsVisible;
        }
		GetItems();
		Refresh();
	}

	/// <summary>
	/// Changes the dynamic-group rule used by GetItems, then rebuilds and re-renders.
	/// </summary>
	private void ShowDynamicGroups(bool vis)
	{
		_dynamicGroupsVisible = vis;
		GetItems();
		Refresh();
	}

	/// <summary>
	/// Persists the server-agent separation choice. If the area has no such parameter yet, a new
	/// one is built with its labels and its "false"/"true" choices. Only a successful ToDB updates
	/// the local flag and broadcasts SETTINGS_UPDATED with this user's name, which other sessions
	/// handle in OnSettingsUpdated. On failure the error is logged and the old flag stays, but
	/// Items are rebuilt in both cases.
	/// </summary>
	private void SeparateServerAgents(bool separate)
	{
		// session.area is null-checked but session is not. A missing ConsoleSettings yields null
		// and leads to the fresh-parameter branch.
		var param = session.area?.ConsoleSettings?.GetParameter("server_agents_separate");
		if (param == null)
		{
			param = new ConsoleParam("server_agents_separate", typeof(bool), "Выделять серверных агентов", true, false, false, true);
			param.Description = "Выделить серверных агентов в отдельную группу, исключить их из группы \"Все компьютеры\"";
            param.SelectSource.Add(new SelectableValue("false", typeof(bool), "Нет"));
			param.SelectSource.Add(new SelectableValue("true", typeof(bool), "Да"));
        }
		// The value is stored as a bool object. OnSettingsUpdated later reads it back as a bool
		// and treats null as false.
		param.ValueObject = separate;
		var done = param.ToDB(session.pgEngine, session.Username);
		if (!done)
		{
			CommonData.LogErrorPlus($"Не удалось сохранить значение параметра \"Выделять серверных агентов\".");
		}
		else
		{
			_serverAgentsSeparate = separate;
			workSpace.NotifyPlease(param.Name, new DataEventArgs(ConsoleCommon.INTERNAL_EVENT.SETTINGS_UPDATED, param, session.Username));
		}
		GetItems();
		Refresh();
	}

    /// <summary>
    /// Applies only settings saved by another user that are not personal. Of those, only
    /// server_agents_separate is handled; its value is copied into the local flag, with null read
    /// as false, and the list is rebuilt. The session's own broadcasts are skipped because
    /// SeparateServerAgents has already applied them.
    /// </summary>
    public void OnSettingsUpdated(object sender, EventArgs args)
    {
        if (args is DataEventArgs deargs)
        {
            if (deargs.EventData is ConsoleParam conParam)
            {
                if (deargs.Username != session.Username && !conParam.Personal)
                {
                    if (conParam.Name == "server_agents_separate")
                    {
                        _serverAgentsSeparate = (bool)(conParam.ValueObject ?? false);
                        GetItems();
                        Refresh();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns true when nothing is selected. With ExistAllComputers true, only entries with key
    /// greater than 0 count, which matches the set DeleteSelectedGroups would remove. For example,
    /// if only key 0 is selected, the result is true and the delete button stays disabled.
    /// </summary>
    private bool NoSelected(bool ExistAllComputers = true)
	{
		//получим все выделенные группы из коллекции
		if (ExistAllComputers)
			return session.area.groupList.Data.Where(g => g.Value.IsSelected && g.Key > 0).Count() == 0;
		else
			return session.area.groupList.Data.Where(g => g.Value.IsSelected).Count() == 0;
	}

	/// <summary>
	/// Search source for the autocomplete. An empty query returns every group name in the
	/// dictionary, including groups GetItems hides. Otherwise it returns names containing the query
	/// regardless of case. Without a group list the result is null. The 5 ms delay makes the method
	/// yield before it reads the dictionary.
	/// </summary>
	private async Task<IEnumerable<string>> SearchGroup(string value, CancellationToken token)
	{
		await Task.Delay(5);

        // if text is null or empty, show complete list
        if (string.IsNullOrEmpty(value))
            return session?.area?.groupList?.Data?.Select(p => p.Value.Name);

        return session?.area?.groupList?.Data?.Where(g => g.Value.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase))?.Select(p => p.Value.Name);
	}

	/// <summary>
	/// Stores the filter on the manager, where GetItems and the header markup both read it, then
	/// rebuilds and renders. A non-empty filter makes the first visible row current, but only if a
	/// current group already existed. For example, filter "srv" over rows [srv-a, srv-b] makes
	/// srv-a current. If nothing matches, FirstOrDefault passes null to SetCurrentGroup.
	/// </summary>
	private async Task OnSelectSearchGroup(string filter)
	{
		if (session?.area?.manager != null && session.area.groupList != null)
		{
			session.area.manager.GroupFilter = filter;
			GetItems();
			await RefreshAsync();
			// set current group to first row in result table
			if (!StringExtensions.Empty(filter))
			{
				if (session.area.groupList.CurrentGroup != null)
				{
					GroupModel newCurrent = Items.FirstOrDefault();
					session.area.groupList.SetCurrentGroup(newCurrent);
				}
			}
		}
		// Runs even when there is no manager or group list, so the panel still re-renders after a
		// cleared or ignored search.
		Refresh();
	}

	private void OnSearchMenuOpenChanged(bool opened)
	{

	}

	/// <summary>
	/// Deleting is blocked in task mode and for read-only users. Per-row checks such as Id greater
	/// than 0 are applied separately.
	/// </summary>
	private bool DeleteEnabled()
	{
		if (TaskRegim) return false;
		if (session.user.ReaderOnly) return false;
		return true;
	}

	/// <summary>
	/// Drives the header edit button. It is false in task mode, for read-only users, when there is
	/// no current group, when the current group has Id -1, or when the current group is a domain
	/// group.
	/// </summary>
	private bool EditEnabled()
	{
		if (!TaskRegim)
		{
			if (!session.user.ReaderOnly)
			{
				if (session.area.groupList.CurrentGroup == null) return false;
				if (session.area.groupList.CurrentGroup.Id == -1) return false;
				return (!session.area.groupList.CurrentGroup.DomainGroup);
			}
		}
		return false;
	}

	/// <summary>
	/// Broader permission used by the domain-sync and add buttons. Unlike EditEnabled, it does not
	/// depend on the current group.
	/// </summary>
	private bool EditAllow()
	{
		return !TaskRegim && !session.user.ReaderOnly;
	}

	/// <summary>
	/// Refreshes one group's contents through its own UpdateAsync, using this session's database
	/// engine and user name.
	/// </summary>
	private async Task UpdateGroup(GroupModel group)
	{
		await group.UpdateAsync(workSpace, session.pgEngine, loggerFactory, session.Username);
	}
	/// <summary>
	/// Opens GroupDialog with newGroup set and, if the user confirms, adds the returned group
	/// through the group list over a fresh connection. Add signals failure with a null Item1 and a
	/// message in Item2, which is raised as an error notification for this user. A failed
	/// connection returns before Items are rebuilt. A confirmed result whose Data is not a
	/// GroupModel still triggers a rebuild.
	/// </summary>
	private async Task AddGroup()
	{
		var parameters = new DialogParameters();

		parameters.Add("newGroup", true);

		DialogOptions options = new()
		{
			CloseButton = true,
			MaxWidth = MaxWidth.ExtraSmall,
			NoHeader = false,
		};
		var dialog = await DialogService.ShowAsync<GroupDialog>("Новая группа", parameters, options);
		var result = await dialog.Result;
		if (result != null)
		{
			if (!result.Canceled)
			{
				using (var con = await session.pgEngine.GetConnectionAsync("AddNewGroup"))
				{
					if (!con.IsSuccess)
					{
						NoConnect();
						return;
					}
					if (result.Data is GroupModel group)
					{
						var opResult = session.area.groupList.Add(group, true, con);
						if (opResult.Item1 == null)
						{
							notifyService.AddNotify(MyName, $"Ошибка при выполнении операции : {opResult.Item2}", Severity.Error, true, false, session.Username, session.Username);
						}
					}
					GetItems();
					Refresh();
				}
			}
		}
	}

	/// <summary>
	/// Removes one group after a confirmation dialog. Only groups with Id greater than 0 are
	/// eligible. Host ids are read before RemoveGroup so they reflect membership as it was. After a
	/// successful removal, those hosts, if there are any, are handed to host monitoring. A failed
	/// removal shows its message and skips the host update.
	/// </summary>
	private async Task DeleteGroup(GroupModel dGroup)
	{

		GroupModel delGroup = dGroup as GroupModel;
		if (delGroup != null)
		{
			if (delGroup.Id > 0)
			{
				bool goOn = await ConsoleUtils.Confirm(
					DialogService,
					$"Внимание, вопрос!",
					$"Подтвердите удаление группы {delGroup.Name}",
					$"Подтверждаю", "Нет",
					Color.Info);

				if (goOn)
				{
					using (var con = await session.pgEngine.GetConnectionAsync(nameof(DeleteSelectedGroups)))
					{
						if (!con.IsSuccess)
						{
							NoConnect();
							return;
						}
						List<int> hosts = await workSpace.PgEngine.GetGroupHosts(delGroup.Id, con.Connection);
						var opResult = session.area.groupList.RemoveGroup(delGroup.Id, delGroup.Name, session.Username, con.Connection);
						if (!opResult.Item1)
						{
							Snackbar.Add("Операция не выполнена: " + opResult.Item2, Severity.Error);
						}
						else if (hosts.Count > 0)
						{
							hostMonitorService.UpdateHostInGroups(hosts.ToArray(), con.Connection);
						}
						GetItems();
						Refresh();
					}
				}
			}
		}
	}

	/// <summary>
	/// Pins a group for the current user, falling back to the current group when none is passed.
	/// Success is judged afterwards by reading Fix: still false means the call failed and an error
	/// is shown. Items are rebuilt even when there is no group at all.
	/// </summary>
	private async Task FixGroup(GroupModel eGroup)
	{

		if (eGroup == null)
		{
			eGroup = session.area.groupList.CurrentGroup;
		}

		if (eGroup != null)
		{
			eGroup.FixUser(session.pgEngine, session.Username);
			if (!eGroup.Fix)
			{
				Snackbar.Add($"Операция не выполнена. ", Severity.Error);
			}
		};

		GetItems();
		Refresh();

	}
	/// <summary>
	/// Mirror of FixGroup. It calls UnfixUser and treats a Fix flag that is still true as failure.
	/// </summary>
	private async Task UnfixGroup(GroupModel eGroup)
	{
		if (eGroup == null)
		{
			eGroup = session.area.groupList.CurrentGroup;
		}

		if (eGroup != null)
		{
			eGroup.UnfixUser(session.pgEngine, session.Username);
			if (eGroup.Fix)
			{
				Snackbar.Add($"Операция не выполнена. ", Severity.Error);
			}
		}

		GetItems();
		Refresh();
	}

	/// <summary>
	/// Edits a copy of the group so that a cancelled dialog leaves the original untouched. The copy
	/// gets the original's Filter, and the Filter is also passed to the dialog. The dialog's result
	/// is applied with UpdateGroup(result, original). On failure the engine's last Postgres message
	/// is shown. Hosts are read before the update and refreshed only after success. Only groups
	/// with Id greater than 0 can be edited.
	/// </summary>
	private async Task EditGroup(GroupModel eGroup)
	{
		if (eGroup == null)
		{
			eGroup = session.area.groupList.CurrentGroup;
		}

		if (eGroup != null)
		{

			if (eGroup.Id > 0)
			{
				var parameters = new DialogParameters();
				GroupModel group = new GroupModel(null, eGroup);
				group.Filter = eGroup.Filter;
				parameters.Add("group", group);
				parameters.Add("newGroup", false);
				parameters.Add("Filter", eGroup.Filter);
				DialogOptions options = new()
				{
					CloseButton = true,
					MaxWidth = MaxWidth.ExtraSmall,
				};
				var dialog = await DialogService.ShowAsync<GroupDialog>("Редактирование группы", parameters, options);
				var result = await dialog.Result;
				if (result != null)
				{
					if (!result.Canceled)
					{

						if ((result.Data != null) && (result.Data is GroupModel))
						{
							group = result.Data as GroupModel;
                            if (group != null)
                            {
                                // This method opens its connection through workSpace.PgEngine,
                                // while its error text comes from session.pgEngine.
                                using (var con = await workSpace.PgEngine.GetConnectionAsync(nameof(EditGroup)))
                                {
                                    if (!con.IsSuccess)
                                    {
                                        NoConnect();
                                        return;
                                    }
                                    List<int> hosts = await workSpace.PgEngine.GetGroupHosts(eGroup.Id, con.Connection);
                                    if (!session.area.groupList.UpdateGroup(group, eGroup))
                                    {
                                        Snackbar.Add("Данные не удалось изменить: " + session.pgEngine.PostgresExceptionMessage, Severity.Error);
                                    }
                                    else if (hosts.Count > 0)
                                    {
                                        hostMonitorService.UpdateHostInGroups(hosts.ToArray(), con.Connection);
                                    }
                                }
                            }
						}
						// Runs for every confirmed dialog, even when the result carried no
						// GroupModel.
						GetItems();
						Refresh();
					}
				}
			}
		}
	}

	/// <summary>
	/// Handles ArrowUp and ArrowDown inside a row. The starting group is the row's group unless the
	/// group list has a different current group, which then wins. Because Items is ordered by
	/// SortName, the next row is the first item with a larger SortName (down) or the last with a
	/// smaller one (up). For example, with [A,B,C] and C current, ArrowDown gives idx 3, which is
	/// not less than 3, so nothing moves. Groups sharing the current SortName are skipped.
	/// </summary>
	private async Task GroupKeyDown(KeyboardEventArgs e, int id, string source)
	{
		if (e.Code == "ArrowUp" || e.Code == "ArrowDown")
		{
			GroupModel next = null;
			var items = Items;
			if (items != null)
			{
				int cnt = items.Count();
				GroupModel current = Items.ToList().Find(g => g.Id == id);
				if (current != null && cnt > 0)
				{
					if (session.area.groupList.CurrentGroup != null)
					{
						if (session.area.groupList.CurrentGroup.Id != id)
						{
							current = session.area.groupList.CurrentGroup;
							id = current.Id;
						}
					}
					int idx = items.IndexOf(current);
					if (idx >= 0)
					{
						if (e.Code == "ArrowDown")
						{
							if (++idx < cnt) next = items.FirstOrDefault(g => g.SortName.CompareTo(current.SortName) > 0);
						}
						else
						{
							if (--idx >= 0) next = items.LastOrDefault(g => g.SortName.CompareTo(current.SortName) < 0);
						}
						if (next != null && GroupTable != null)
						{
							GroupTable.SelectedItem = next;
							// Selecting through GroupButtonClick means a held Shift key also
							// range-selects during keyboard navigation.
							await GroupButtonClick(next);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Deletes every selected group with key greater than 0 after one confirmation showing the
	/// count. Each group's hosts are read before its removal and refreshed after it succeeds. A
	/// failure shows a message naming that group, and the loop continues with the rest. Nothing
	/// happens, not even a rebuild, when the count is 0.
	/// </summary>
	private async Task DeleteSelectedGroups()
	{
		//получим все выделенные группы из коллекции
		int delCnt = session.area.groupList.Data.Where(g => g.Value.IsSelected && g.Key > 0)?.Count() ?? 0;
		if (delCnt > 0)
		{
			var parameters = new DialogParameters();
			parameters.Add("ContentText", $"Подтвердите удаление {delCnt} выбранных групп");
			parameters.Add("CancelButtonText", "Нет");
			parameters.Add("OKButtonText", "Подтверждаю");
			parameters.Add("Color", Color.Info);
			DialogOptions options = new()
			{
				CloseButton = true,
				MaxWidth = MaxWidth.ExtraSmall,
			};
			var dialog = DialogService.Show<ConfirmDialog>($"Внимание, вопрос!", parameters, options);
			var result = await dialog.Result;

			if (!result.Canceled)
			{
				using (var con = await session.pgEngine.GetConnectionAsync(nameof(DeleteSelectedGroups)))
				{
					if (!con.IsSuccess)
					{
						NoConnect();
						return;
					}
					foreach (var g in session.area.groupList.Data.Where(g => g.Value.IsSelected && g.Key > 0))
					{
						var group = g.Value;
						List<int> hosts = await workSpace.PgEngine.GetGroupHosts(group.Id, con.Connection);
						var opResult = session.area.groupList.RemoveGroup(group.Id, group.Name, session.Username, con.Connection);
						if (!opResult.Item1)
						{
							Snackbar.Add("Группа " + group.Name + ": Операция не выполнена: " + opResult.Item2, Severity.Error);
						}
						else if (hosts.Count > 0)
						{
							hostMonitorService.UpdateHostInGroups(hosts.ToArray(), con.Connection);
						}
					}
				}
			}
			GetItems();
			Refresh();
		}
	}

	public void OnSelectedRegimChanged(bool toggled)
	{
		SelectedRegim = toggled;
		Refresh();
	}
	public void ChangeView(bool regFilter)
	{
		regimFilter = regFilter;
	}

	/// <summary>
	/// Applies select-all or select-none through the component's dispatcher, then re-renders.
	/// Because it is async void, the caller does not await it.
	/// </summary>
	private async void AllGroupsSelect(bool allSelect)
	{
		await InvokeAsync(() =>
		{
			session.area.groupList.SelectAllGroups(allSelect);
		});
		Refresh();
	}

	/// <summary>
	/// Rebuilds Items from the dictionary. A group is hidden if it is Dynamic while dynamic groups
	/// are off, if its Id is -100 while server agents are not separated, if it is Personal and
	/// authored by another user, or if its name does not contain the manager's filter regardless of
	/// case. For example, filter "lab" keeps "Lab-1" and hides "Office".
	/// </summary>
	private void GetItems()
	{
        List<int> noVisible = new List<int>();
        string grFilter = session?.area?.manager?.GroupFilter ?? "";

        if (session?.area?.groupList?.Data != null)
        {
            foreach(var p in session.area.groupList.Data)
            {
                bool vis = true;
                if (!_dynamicGroupsVisible)
                    if (p.Value.Dynamic)
                        vis = false;
                if (vis)
                {
                    if (!_serverAgentsSeparate)
                        if (p.Value.Id == -100)
                            vis = false;
                }
                if (vis)
                {
                    if (p.Value.Personal)
                        if (p.Value.Author != session.Username)
                            vis = false;
                }
                if (vis && !string.IsNullOrEmpty(grFilter))
                {
                    if (!p.Value.Name.Contains(grFilter, StringComparison.InvariantCultureIgnoreCase))
                        vis = false;
                }
                // Hidden entries are recorded by dictionary key but matched below against g.Id, so
                // this relies on each entry's key equalling its group's Id.
                if(!vis)
                    noVisible.Add(p.Key);
            }
        }

        // Sorting by SortName here is what the arrow-key and shift-range logic rely on for row
        // order.
        Items = session?.area?.groupList?.Data?.Values?
            .Where(g => !noVisible.Contains(g.Id))?
			.OrderBy(g => g.SortName)?.ToList() ?? EmptyRet;
	}

	/// <summary>
	/// Sets one checkbox and makes that group current. While Shift is held, it extends the change
	/// over a run of visible rows between the clicked group and already-selected groups, then
	/// either selects or clears the whole run.
	/// </summary>
	private async Task OnGroupCheck(GroupModel group, bool check)
	{
		group.IsSelected = check;
		session.area.groupList.SetCurrentGroup(group);
		if (session.area.manager.IsShiftDown)
		{
			int TopGroupId = 0;
			int BottomGroupId = 0;
			bool above = false;
			bool between = false;
			bool currentSee = false;
			List<GroupModel> groupsBetween = new List<GroupModel>();

			// First pass over the visible rows. TopGroupId becomes the first other selected row
			// seen before any later match. BottomGroupId becomes the last other selected row after
			// TopGroupId. above is set when the clicked row comes before any other selected row.
			// between is set when another selected row appears after the clicked one.
			foreach (GroupModel g in Items)
			{
				if (TopGroupId == 0)
				{
					if (g.Id == group.Id)
					{
						above = true;
						currentSee = true;
					}
					else if (g.IsSelected)
						TopGroupId = g.Id;
				}
				else
				{
					if (g.IsSelected && g.Id != group.Id)
					{
						if (currentSee && !above)
							between = true;
						BottomGroupId = g.Id;
					}
					else if (g.Id == group.Id)
						currentSee = true;
				}
			}
			if (BottomGroupId == 0)
				BottomGroupId = TopGroupId;

			// Clicked row lies above every other selected row. The run goes from the clicked row
			// down to BottomGroupId inclusive. For example, with rows A..E, C and E selected and A
			// clicked: Top is C, Bottom is E, and the run is A..E.
			if (above)
			{
				if (TopGroupId > 0)
				{
					bool startSelect = false;
					foreach (GroupModel g in Items)
					{
						if (g.Id == group.Id)
						{
							groupsBetween.Add(g);
							startSelect = true;
						}
						else
						{
							if (g.Id == BottomGroupId)
							{
								groupsBetween.Add(g);
								break;
							}
							else
							{
								if (startSelect)
									groupsBetween.Add(g);
							}
						}
					}
				}
			}
			else
			{
				{
					// Clicked row lies below the first selected row. If more selection follows it,
					// the run goes from the clicked row to the last selected row. Otherwise it
					// goes from the last selected row above up to the clicked row. For example,
					// with B selected and D clicked, the run is B..D.
					bool startSelect = false;
					foreach (GroupModel g in Items)
					{
						if (startSelect) groupsBetween.Add(g);
						else if (between && g.Id == group.Id) { startSelect = true; groupsBetween.Add(g); }
						else if (g.Id == BottomGroupId) { startSelect = true; groupsBetween.Add(g); }
						if (between) { if (g.Id == BottomGroupId) { break; } }
						else if (g.Id == group.Id) { break; }
					}
				}

			}
			// Unticking clears the whole run only when the clicked row is its single unselected
			// member and something in it is selected. For example, with A..E, B to E ticked and A
			// unticked, the counts are 4 and 1 and all five are cleared. Every other case selects
			// the whole run.
			int selCount = groupsBetween.Where(h => h.IsSelected)?.Count() ?? 0;
			int noSelCount = groupsBetween.Where(h => !h.IsSelected)?.Count() ?? 0;
			if (!group.IsSelected && selCount > 0 && noSelCount == 1)
			{
				groupsBetween.ForEach(h => h.IsSelected = false);
			}
			else
			{
				groupsBetween.ForEach(h => h.IsSelected = true);
			}
		}
		Refresh();
	}

	private async Task GotoActiveDirectory(bool useSystemProtocol)
	{
		await InvokeAsync(() => navigator.NavigateTo("/console/active_directory"));
	}

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
	}

	/// <summary>
	/// Only writes a trace line to the console. The displayed list is not rebuilt here.
	/// </summary>
	private void OnReloadGroupList(object sender, EventArgs eArgs)
	{
		System.Console.WriteLine("Groups.event: OnReloadGroupList");
	}

	/// <summary>
	/// For additions made by another user with an integer payload, shows a notice with the count
	/// when it is greater than 0. The list is rebuilt for every notification, including this user's
	/// own.
	/// </summary>
	private void OnGroupAdded(object sender, EventArgs eArgs)
	{
		if (eArgs is DataEventArgs de)
		{
			if (!de.Username.Equals(session.Username))
			{
				if (de.EventData is int eventGroupId)
				{
                    if (de.EventData is string groups)
                    {
                        Snackbar.Add($"Добавлена группа {groups}, пользователь {de.Username}", Severity.Info);
                    }
                    else
                    {
					    int albumNum = (int)de.EventData;
					    if (albumNum > 0) Snackbar.Add($"Добавлено {albumNum} групп, пользователь {de.Username}", Severity.Info);
                    }
				}
			}
		}
		GetItems();
		Refresh();
    }

	/// <summary>
	/// The sender carries the removed group's id. A matching current group is cleared first. The
	/// entry is taken out of the shared dictionary only when another user removed it. Items are
	/// then rebuilt regardless.
	/// </summary>
	private void OnGroupRemoved(object sender, EventArgs eArgs)
	{
		if (sender is int groupId)
		{
            if (session?.area?.groupList != null)
            {
                if (session.area.groupList.CurrentGroup != null && session.area.groupList.CurrentGroup.Id == groupId)
                {
                    session.area.groupList.CurrentGroup = null;
                }
                if (session.area.groupList.Data.TryGetValue(groupId, out GroupModel remove))
                {
                    if (eArgs is DataEventArgs de)
                    {
                        if (!de.Username.Equals(session.Username))
                        {
                            session.area.groupList.Data.TryRemove(remove.Id, out var go);
                            Snackbar.Add($"Удалена группа {remove.Name}, user {de.Username}", Severity.Info);
                        }
                    }
                }
            }
		}
		GetItems();
		Refresh();
	}

	/// <summary>
	/// Announces changes made by another user, naming the group if it is still in the dictionary,
	/// then rebuilds the list for every notification.
	/// </summary>
	private void OnGroupChanged(object sender, EventArgs eArgs)
	{
		if (sender is int groupId)
		{
			DataEventArgs de = eArgs as DataEventArgs;
			if (de != null && !de.Username.Equals(session.Username)) {
                if (session?.area?.groupList != null)
                {
				    if (session.area.groupList.Data.TryGetValue(groupId, out GroupModel gp))
				    {
					    Snackbar.Add($"Информация о группе {gp.Name} изменена, user {de.Username}", Severity.Info);
				    }
                }
			}
		}
		GetItems();
		Refresh();
	}

	/// <summary>
	/// Colour priority: Warning for the area's current group, matched by both Id and Name;
	/// otherwise Info when selection mode is on and the group is in selectedGroups; otherwise
	/// Default. This uses session.area.CurrentGroup, not the group list's current group.
	/// </summary>
	private Color GetButtonColor(GroupModel group)
	{
		if (group == null) return Color.Default;
		bool sel = SelectedRegim && selectedGroups.Contains(group);
		bool boldstyle = session.area.CurrentGroup != null && session.area.CurrentGroup.Id == group.Id && session.area.CurrentGroup.Name == group.Name;
		if (boldstyle)
		{
			return Color.Warning;
		}
        if (sel) boldstyle = true;

        return boldstyle ? Color.Info : Color.Default;
	}
	/// <summary>
	/// Same priority as GetButtonColor, but selection comes from the group's own IsSelected flag.
	/// The shared layout in addStyle is appended to every result. A null group gets a grey
	/// placeholder style.
	/// </summary>
	private string GetButtonStyle(GroupModel group)
	{
		string addStyle = "width: 100%; min-height: 1.875rem; line-height: 0.9; font-size: 0.8rem; text-align: start; text-transform:none; display:flex; justify-content:start;overflow-wrap:anywhere;";
		if (group == null)
		{
			return $"font-weight:400; color:{Colors.Gray.Darken2}; background:{Colors.Gray.Lighten3}; {addStyle}";
		}
		bool sel = SelectedRegim && group.IsSelected;
		bool boldstyle = session.area.CurrentGroup != null && session.area.CurrentGroup.Id == group.Id && session.area.CurrentGroup.Name == group.Name;
		if (boldstyle)
		{
			return "color: var(--mud-palette-info-darken); font-weight:500; background:" + Colors.Blue.Lighten4 + "; " + addStyle;
		}
        if (sel) boldstyle = true;

        return (boldstyle ? "font-weight:500; color: var(--mud-palette-info); background:var(--mud-palette-info-hover); " : "font-weight:400; color: black; background:Transparent;  ") + addStyle;
	}

	/// <summary>
	/// Makes the clicked group current. While Shift is held and a previous current group exists, it
	/// takes the inclusive run of visible rows between the two, in whichever order they appear. The
	/// previous group is read from hostList.CurrentGroup. If the whole run is already selected it
	/// is cleared; otherwise all of it is selected. For example, with B previous, D clicked and
	/// B..D all ticked, all three are unticked.
	/// </summary>
	private async Task GroupButtonClick(GroupModel group)
	{
		if (Items != null)
		{
			GroupModel prevCurrent = session.area.hostList.CurrentGroup;
			session.area.groupList.SetCurrentGroup(group);
			if (session.area.manager.IsShiftDown && prevCurrent != null)
			{
				bool startSelect = false;
				List<GroupModel> groupsBetween = new List<GroupModel>();
				foreach (GroupModel g in Items)
				{
					if (startSelect)
					{
						groupsBetween.Add(g);
						// If the previous group is not among the visible rows, the run continues
						// from the clicked row to the end of the list.
						if (g.Id == group.Id || g.Id == prevCurrent.Id) { break; }
					}
					else
					{
						if (g.Id == group.Id || g.Id == prevCurrent.Id)
						{
							startSelect = true;
							groupsBetween.Add(g);
						}
					}
				}
				if (groupsBetween.Where(g => g.IsSelected)?.Count() > 0 && groupsBetween.Where(g => !g.IsSelected)?.Count() == 0)
				{
					groupsBetween.ForEach(g => g.IsSelected = false);
				}
				else
				{
					groupsBetween.ForEach(g => g.IsSelected = true);
				}
			}
			Refresh();
		}
	}
	/// <summary>
	/// A plain row click only changes the current group. Shift-range logic runs from the name
	/// button, not from this handler.
	/// </summary>
	private void GroupClicked(TableRowClickEventArgs<GroupModel> eArgs)
	{
		GroupModel g = eArgs.Item;
		session.area.groupList.SetCurrentGroup(g);
	}

	string GroupSelected(GroupModel group, int rowNumber)
	{
		return group.Name;
	}

	/// <summary>
	/// Loads the hostname patterns and their host counts from the hostname_intersection view into
	/// coincidences. Empty database values become "" and 0. A failed read leaves the list empty. A
	/// render runs before the query so the processing flag can show, and another runs after the
	/// flag is reset.
	/// </summary>
	private async Task GetHostnameIntersect()
	{
		coincidences.Clear();
		using (var con = await session.pgEngine.GetConnectionAsync(nameof(GetHostnameIntersect)))
		{
			if (!con.IsSuccess)
			{
				NoConnect();
				return;
			}
			GetHostnameIntersectProcessed = true;
			await RefreshAsync();
            string SQL = $"""
				SELECT pattern, host_count 
					FROM hostname_intersection;
				""";

            var result = await session.pgEngine.ExecuteReaderAsync(
                        SQL,
                        con.Connection);
			if (result.Item2)
			{
				List<Object[]>? lObj = result.Item1;
				if(lObj != null && lObj.Count() > 0)
				{
					foreach(object[] o in lObj)
					{
						string pattern = CommonFunc.DBString(o[0], "");
                        int count = CommonFunc.DBInt(o[1], 0);
						coincidences.Add(new Coincidence() 
						{
							Name = pattern,
							Count = count
						});
					}
				}
			}
			GetHostnameIntersectProcessed = false;
			Refresh();
		}
	}

	/// <summary>
	/// Toggles the extended panel. Opening it clears earlier coincidence results so that a fresh
	/// query is needed.
	/// </summary>
	private async Task ShowExtendedMenu()
	{
		if(_showExtended)
		{
			_showExtended = false;
		}
		else
		{
			coincidences.Clear();
			_showExtended = true;
		}
		Refresh();
	}

	/// <summary>
	/// Creates one group per selected coincidence pattern. Each group's filter is a search on the
	/// computer-name field containing the pattern, serialized to JSON. A pattern is skipped when
	/// any existing group already has that name regardless of case. Only successful adds are
	/// counted and rebuild the list, and the final notice reports that count. Dynamic groups are
	/// shown first so the new groups stay visible.
	/// </summary>
	private async Task CreateHostnameCoincidenceGroups()
	{
		using (var con = await session.pgEngine.GetConnectionAsync(nameof(CreateHostnameCoincidenceGroups)))
		{
			if (!con.IsSuccess)
			{
				NoConnect();
				return;
			}
			int cnt = 0;
			_dynamicGroupsVisible = true;
			await RefreshAsync();
			foreach(Coincidence cons in coincidences.Where(c => c.IsSelected))
			{
				SearchModel searchModel = new SearchModel(
					workSpace,
					session.pgEngine,
					loggerFactory,
					session.Username, "coincidence group");
				//find host by ComputerName
				if(searchModel.SearchOS.SearchParams.Data.TryGetValue("Имя компьютера", out var element))
				{
					if (element != null)
					{
						element.IsSelected = true;
						element.Text = cons.Name;
					}
				}
                FilterModel filter = await searchModel.GetFilterModel();
				filter.Json = filter.Serialize();
				filter.Name = "Имя ПК содержит " + cons.Name;
				//проверим наличие группы с именем как у фильтра
				if (!session.area.groupList.Data.Values.Any(g => g.Name.Equals(cons.Name, StringComparison.InvariantCultureIgnoreCase)))
				{
					GroupModel group = new GroupModel(null, 0, cons.Name,
						"Группа по наименованию",
						session.Username, false, "", "");
					group.Filter = filter;
					group.FilterJson = filter.Json;
					var opResult = session.area.groupList.Add(group, true, con);
					if (opResult.Item1 == null)
					{
						notifyService.AddNotify(MyName, $"Ошибка при выполнении операции : {opResult.Item2}", Severity.Error, true, false, session.Username, session.Username);
					}
					else
					{
						++cnt;
						GetItems();
						await RefreshAsync();
					}
				}
			}
			Snackbar.Add($"Добавлено групп: {cnt}", Severity.Info);
		}
	}

    /// <summary>
    /// Builds the panel's render tree, and only when both session and session.area are present.
    /// Each integer passed to the builder is a sequence number the renderer uses to match frames
    /// between renders, so numbers must stay unique and in increasing order within this method when
    /// markup is added or moved.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.AddMarkupContent(0, "<style>\r\n\t.customSyncroADCss::before {\r\n\tcontent: \"icn\";\r\n\tcolor: transparent;\r\n\tdisplay: inline-block;\r\n\tbackground-image: url(\"/img/icons/SyncroAD.svg\");\r\n\tbackground-repeat: no-repeat;\r\n\tbackground-size: contain;\r\n\t}\r\n\r\n\t.mud-tooltip-root {\r\n\tdisplay: flow;\r\n\t}\r\n</style>");
        if (session != null && session.area != null)
        {
            __builder.OpenComponent<MudBlazor.MudPaper>(1);
            __builder.AddComponentParameter(2, "Style", "min-width:310px;border-radius: 45px;");
            __builder.AddComponentParameter(3, "Class", "align-self-start");
            __builder.AddComponentParameter(4, "Height", "100%");
            __builder.AddComponentParameter(5, "Elevation", 0);
            __builder.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<MudBlazor.MudItem>(7);
                __builder2.AddComponentParameter(8, "xs", 12);
                __builder2.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<MudBlazor.MudStack>(10);
                    __builder3.AddComponentParameter(11, "Row", true);
                    __builder3.AddComponentParameter(12, "Style", "justify-content:space-between;");
                    __builder3.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<MudBlazor.MudItem>(14);
                        __builder4.AddComponentParameter(15, "Style", "width:fit-content;");
                        __builder4.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<MudBlazor.MudText>(17);
                            __builder5.AddComponentParameter(18, "Typo", MudBlazor.Typo.h6);
                            __builder5.AddComponentParameter(19, "Class", "pt-2 ml-4");
                            __builder5.AddAttribute(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddMarkupContent(21, "ГРУППЫ");
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(22, "\r\n\t\t\t\t");
                        __builder4.OpenComponent<MudBlazor.MudItem>(23);
                        __builder4.AddComponentParameter(24, "Class", "align-right pt-3 mr-5");
                        __builder4.AddComponentParameter(25, "Style", "width:fit-content;text-align: right;");
                        __builder4.AddAttribute(26, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The domain-sync button appears only for users who are not read-only.
                            // It is disabled by EditAllow, so it stays visible but inactive in
                            // task mode.
                            if (!session.user.ReaderOnly)
                            {
                                __builder5.OpenComponent<MudBlazor.MudTooltip>(27);
                                __builder5.AddComponentParameter(28, "Arrow", true);
                                __builder5.AddComponentParameter(29, "Text", "Синхронизация с деревом домена");
                                __builder5.AddAttribute(30, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<MudBlazor.MudIconButton>(31);
                                    __builder6.AddComponentParameter(32, "Variant", MudBlazor.Variant.Text);
                                    __builder6.AddComponentParameter(33, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M22 12l-4 4-1.41-1.41L18.17 13h-5.23c-.34 3.1-2.26 5.72-4.94 7.05C7.96 21.69 6.64 23 5 23c-1.66 0-3-1.34-3-3s1.34-3 3-3c.95 0 1.78.45 2.33 1.14 1.9-1.03 3.26-2.91 3.58-5.14h-3.1C7.4 14.16 6.3 15 5 15c-1.66 0-3-1.34-3-3s1.34-3 3-3c1.3 0 2.4.84 2.82 2h3.1c-.32-2.23-1.690-4.1-3.59-5.14C6.78 6.55 5.95 7 5 7 3.34 7 2 5.66 2 4s1.34-3 3-3c1.64 0 2.96 1.31 2.99 2.95 2.68 1.33 4.6 3.95 4.94 7.05h5.23l-1.58-1.59L18 8l4 4z\"/>".Replace("1.690-4.1", "1.69-4.1"));
                                    __builder6.AddComponentParameter(34, "Disabled", !EditAllow());
                                    __builder6.AddComponentParameter(35, "Size", Size.Small);
                                    __builder6.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GotoActiveDirectory(true)));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(37, "\r\n\t\t");
                __builder2.OpenComponent<MudBlazor.MudItem>(38);
                __builder2.AddComponentParameter(39, "xs", 12);
                __builder2.AddComponentParameter(40, "Class", " px-3 pt-6 pb-3 d-flex justify-content-start");
                __builder2.AddAttribute(41, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<MudBlazor.MudStack>(42);
                    __builder3.AddComponentParameter(43, "Row", true);
                    __builder3.AddComponentParameter(44, "Class", "align-self-center justify-content-end");
                    __builder3.AddComponentParameter(45, "Style", "gap:0.5rem!important;");
                    __builder3.AddAttribute(46, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // The add, edit and delete buttons are drawn only for users who are not
                        // read-only. Edit follows EditEnabled for the current group. Delete also
                        // needs at least one selected group with key greater than 0.
                        if (!session.user.ReaderOnly)
                        {
                            __builder4.OpenComponent<MudBlazor.MudTooltip>(47);
                            __builder4.AddComponentParameter(48, "Text", "Создать новую группу");
                            __builder4.AddAttribute(49, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<MudBlazor.MudFab>(50);
                                __builder5.AddComponentParameter(51, "StartIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M18 13h-5v5c0 .55-.45 1-1 1s-1-.45-1-1v-5H6c-.55 0-1-.45-1-1s.45-1 1-1h5V6c0-.55.45-1 1-1s1 .45 1 1v5h5c.55 0 1 .45 1 1s-.45 1-1 1z\"/>");
                                __builder5.AddComponentParameter(52, "DropShadow", false);
                                __builder5.AddComponentParameter(53, "Disabled", !EditAllow());
                                __builder5.AddComponentParameter(54, "Size", Size.Small);
                                __builder5.AddComponentParameter(55, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddGroup));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(56, "\r\n\t\t\t\t\t");
                            __builder4.OpenComponent<MudBlazor.MudTooltip>(57);
                            __builder4.AddComponentParameter(58, "Text", "Редактировать текущую группу");
                            __builder4.AddAttribute(59, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<MudBlazor.MudFab>(60);
                                __builder5.AddComponentParameter(61, "StartIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M14.06 9.02l.92.92L5.92 19H5v-.92l9.06-9.06M17.66 3c-.25 0-.51.1-.7.29l-1.83 1.83 3.75 3.75 1.83-1.83c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.2-.2-.45-.29-.71-.29zm-3.6 3.19L3 17.25V21h3.75L17.81 9.94l-3.75-3.75z\"/>");
                                __builder5.AddComponentParameter(62, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditGroup(null)));
                                __builder5.AddComponentParameter(63, "Disabled", !EditEnabled());
                                __builder5.AddComponentParameter(64, "DropShadow", false);
                                __builder5.AddComponentParameter(65, "Size", Size.Small);
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(66, "\r\n\t\t\t\t\t");
                            __builder4.OpenComponent<MudBlazor.MudTooltip>(67);
                            __builder4.AddComponentParameter(68, "Text", "Удалить выбранные группы");
                            __builder4.AddAttribute(69, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<MudBlazor.MudFab>(70);
                                __builder5.AddComponentParameter(71, "StartIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M14.12 10.47L12 12.59l-2.13-2.12-1.41 1.41L10.59 14l-2.12 2.12 1.41 1.41L12 15.41l2.12 2.12 1.41-1.41L13.41 14l2.12-2.12zM15.5 4l-1-1h-5l-1 1H5v2h14V4zM6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM8 9h8v10H8V9z\"/>");
                                __builder5.AddComponentParameter(72, "DropShadow", false);
                                __builder5.AddComponentParameter(73, "Size", Size.Small);
                                __builder5.AddComponentParameter(74, "Disabled", (!DeleteEnabled() || NoSelected(true)));
                                __builder5.AddComponentParameter(75, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteSelectedGroups));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        // The search area needs the manager because its value, its shaded style
                        // when a filter is active, and the text beside the menu all come from
                        // manager.GroupFilter. Choosing a value and pressing clear both go through
                        // OnSelectSearchGroup, clearing with an empty string.
                        if (session.area.manager != null)
                        {
                            __builder4.OpenComponent<MudBlazor.MudRender>(76);
                            __builder4.AddAttribute(77, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<MudBlazor.MudItem>(78);
                                __builder5.AddComponentParameter(79, "Style", Welletec.GARVANEX.Common.StringExtensions.Empty(session.area.manager.GroupFilter) ? "display:flex;flex-direction:row;" : "border-radius: 20px 10px 10px 20px;display:flex;background: #f0f0f0;");
                                __builder5.AddAttribute(80, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<MudBlazor.MudMenu>(81);
                                    __builder6.AddComponentParameter(82, "AnchorOrigin", MudBlazor.Origin.BottomRight);
                                    __builder6.AddComponentParameter(83, "TransformOrigin", MudBlazor.Origin.TopCenter);
                                    __builder6.AddComponentParameter(84, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                                    __builder6.AddAttribute(85, "ActivatorContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<MudBlazor.MudTooltip>(86);
                                        __builder7.AddComponentParameter(87, "Text", "Поиск группы");
                                        __builder7.AddAttribute(88, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenComponent<MudBlazor.MudFab>(89);
                                            __builder8.AddComponentParameter(90, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                                            __builder8.AddComponentParameter(91, "DropShadow", false);
                                            __builder8.AddComponentParameter(92, "Size", Size.Small);
                                            __builder8.CloseComponent();
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    __builder6.AddAttribute(93, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<MudBlazor.MudPaper>(94);
                                        __builder7.AddComponentParameter(95, "Class", "px-2");
                                        __builder7.AddComponentParameter(96, "Elevation", 0);
                                        __builder7.AddAttribute(97, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenComponent<MudBlazor.MudAutocomplete<string>>(98);
                                            __builder8.AddComponentParameter(99, "Placeholder", "Выберите группу");
                                            __builder8.AddComponentParameter(100, "Label", "Группа");
                                            __builder8.AddComponentParameter(101, "Variant", MudBlazor.Variant.Outlined);
                                            __builder8.AddComponentParameter(102, "Clearable", true);
                                            __builder8.AddComponentParameter(103, "Value", session.area.manager.GroupFilter);
                                            __builder8.AddComponentParameter(104, "ValueChanged", EventCallback.Factory.Create<string>(this, this.OnSelectSearchGroup));
                                            __builder8.AddComponentParameter(105, "OpenChanged", EventCallback.Factory.Create<bool>(this, this.OnSearchMenuOpenChanged));
                                            __builder8.AddComponentParameter(106, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSelectSearchGroup(string.Empty)));
                                            __builder8.AddComponentParameter(107, "SearchFunc", (Func<string, CancellationToken, Task<IEnumerable<string>>>)this.SearchGroup);
                                            __builder8.AddComponentParameter(108, "Margin", MudBlazor.Margin.Dense);
                                            __builder8.AddComponentParameter(109, "Dense", true);
                                            __builder8.AddAttribute(110, "NoItemsTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<MudBlazor.MudText>(111);
                                                __builder9.AddComponentParameter(112, "Align", MudBlazor.Align.Center);
                                                __builder9.AddComponentParameter(113, "Class", "px-4 py-1");
                                                __builder9.AddAttribute(114, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                    __builder10.AddMarkupContent(115, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tРезультатов по запросу не найдено\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t");
                                                }
                                                ));
                                                __builder9.CloseComponent();
                                            }
                                            ));
                                            __builder8.CloseComponent();
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    __builder6.AddComponentReferenceCapture(116, (__value) => {
                                        SearchMenu = (MudBlazor.MudMenu)__value;
                                    }
                                    );
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(117, "\r\n\r\n\t\t\t\t\t\t\t\t");
                                    __builder6.OpenComponent<MudBlazor.MudText>(118);
                                    __builder6.AddComponentParameter(119, "Style", "align-content:center; width: 100px;word-wrap: break-word;height: 40px;overflow-y: auto;color: darkgray;");
                                    __builder6.AddComponentParameter(120, "Color", MudBlazor.Color.Default);
                                    __builder6.AddComponentParameter(121, "Class", "px-3");
                                    __builder6.AddAttribute(122, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.AddContent(123, session.area.manager.GroupFilter);
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.AddComponentReferenceCapture(124, (__value) => {
                                SearchGroupRender = (MudBlazor.MudRender)__value;
                            }
                            );
                            __builder4.CloseComponent();
                        }
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(125, "\r\n\r\n\t\t");
                __builder2.OpenComponent<MudBlazor.MudItem>(126);
                __builder2.AddComponentParameter(127, "xs", 12);
                __builder2.AddComponentParameter(128, "Class", "pr-10 pl-10 pb-4");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(129, "\r\n\t\t");
                __builder2.OpenComponent<MudBlazor.MudItem>(130);
                __builder2.AddComponentParameter(131, "xs", 12);
                __builder2.AddComponentParameter(132, "Class", "align-top");
                __builder2.AddAttribute(133, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // The table is bound to Items, so a new list from GetItems takes effect on the
                    // next render. With a fixed header, its height is set by a CSS calc
                    // expression. Multi-selection is off because group selection is kept on the
                    // groups themselves.
                    __builder3.OpenComponent<MudBlazor.MudTable<Welletec.GARVANEX.Console.Data.GroupModel>>(134);
                    __builder3.AddComponentParameter(135, "Items", Items);
                    __builder3.AddComponentParameter(136, "id", "group_table");
                    __builder3.AddComponentParameter(137, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<Welletec.GARVANEX.Console.Data.GroupModel>>(this, eArgs => GroupClicked(eArgs)));
                    __builder3.AddComponentParameter(138, "Dense", true);
                    __builder3.AddComponentParameter(139, "Hover", true);
                    __builder3.AddComponentParameter(140, "Bordered", false);
                    __builder3.AddComponentParameter(141, "Striped", false);
                    __builder3.AddComponentParameter(142, "FixedHeader", fixed_header);
                    __builder3.AddComponentParameter(143, "Height", fixed_header ? "calc(50vh + 142px)" : "");
                    __builder3.AddComponentParameter(144, "MultiSelection", false);
                    __builder3.AddComponentParameter(145, "Breakpoint", MudBlazor.Breakpoint.None);
                    __builder3.AddComponentParameter(146, "Style", "overflow-y: auto; border-radius: 0 0 45px 45px;");
                    __builder3.AddComponentParameter(147, "Elevation", 0);
                    __builder3.AddAttribute(148, "ColGroup", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddMarkupContent(149, "<col class=\"colgroup-none-lg\" style=\"width: 35px;\">\r\n\t\t\t\t\t<col>");
                    }
                    ));
                    __builder3.AddAttribute(150, "HeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // The select-all checkbox exists only in selection mode and calls
                        // AllGroupsSelect with the new state.
                        if (SelectedRegim)
                        {
                            __builder4.OpenComponent<MudBlazor.MudTh>(151);
                            __builder4.AddComponentParameter(152, "Style", "height:34px;");
                            __builder4.AddComponentParameter(153, "Class", "clm-row-small");
                            __builder4.AddAttribute(154, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<MudBlazor.MudCheckBox<bool>>(155);
                                __builder5.AddComponentParameter(156, "Dense", true);
                                __builder5.AddComponentParameter(157, "Color", MudBlazor.Color.Dark);
                                __builder5.AddComponentParameter(158, "ValueChanged", EventCallback.Factory.Create<bool>(this, new Action<bool>(AllGroupsSelect)));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        __builder4.OpenComponent<MudBlazor.MudTh>(159);
                        __builder4.AddAttribute(160, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<MudBlazor.MudStack>(161);
                            __builder5.AddComponentParameter(162, "Row", true);
                            __builder5.AddAttribute(163, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<MudBlazor.MudText>(164);
                                __builder6.AddComponentParameter(165, "Typo", MudBlazor.Typo.subtitle2);
                                __builder6.AddAttribute(166, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddMarkupContent(167, "Название");
                                }
                                ));
                                __builder6.CloseComponent();
                                // Shows a Shift marker in the header while the manager reports
                                // Shift held, signalling that clicks will range-select.
                                if (session.area.manager.IsShiftDown)
                                {
                                    __builder6.OpenComponent<MudBlazor.MudSpacer>(168);
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(169, "\r\n\t\t\t\t\t\t\t\t");
                                    __builder6.OpenComponent<MudBlazor.MudText>(170);
                                    __builder6.AddComponentParameter(171, "Style", "color:#BBDEFB; font-size:small");
                                    __builder6.AddAttribute(172, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.AddContent(173, "Shift");
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                                __builder6.OpenComponent<MudBlazor.MudSpacer>(174);
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.AddAttribute(175, "RowTemplate", (Microsoft.AspNetCore.Components.RenderFragment<Welletec.GARVANEX.Console.Data.GroupModel>)((context) => (__builder4) => {
                        __builder4.OpenComponent<MudBlazor.MudTd>(176);
                        // Both cells of a row forward keystrokes to GroupKeyDown with the row's
                        // group id, so arrow keys work whichever cell has focus.
                        __builder4.AddComponentParameter(177, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, (KeyboardEventArgs e) => GroupKeyDown(e, context.Id, "CheckBoxTd")));
                        __builder4.AddAttribute(178, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // Rows with Id -1 get no checkbox, so they cannot be ticked
                            // individually.
                            if (context.Id != -1)
                            {
                                __builder5.OpenComponent<MudBlazor.MudCheckBox<bool>>(179);
                                __builder5.AddComponentParameter(180, "Dense", true);
                                __builder5.AddComponentParameter(181, "Value", context.IsSelected);
                                __builder5.AddComponentParameter(182, "ValueChanged", EventCallback.Factory.Create<bool>(this, async (bool e) => await this.OnGroupCheck(context, e)));
                                __builder5.CloseComponent();
                            }
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(183, "\r\n\t\t\t\t\t");
                        __builder4.OpenComponent<MudBlazor.MudTd>(184);
                        __builder4.AddComponentParameter(185, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, (KeyboardEventArgs e) => GroupKeyDown(e, context.Id, "ButtonTd")));
                        __builder4.AddAttribute(186, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // Each name button doubles as the activator of a right-click menu
                            // positioned at the cursor. A left click goes to GroupButtonClick.
                            __builder5.OpenComponent<MudBlazor.MudMenu>(187);
                            __builder5.AddComponentParameter(188, "Style", "width:100%");
                            __builder5.AddComponentParameter(189, "Dense", true);
                            __builder5.AddComponentParameter(190, "PositionAtCursor", true);
                            __builder5.AddComponentParameter(191, "ActivationEvent", MudBlazor.MouseEvent.RightClick);
                            __builder5.AddAttribute(192, "ActivatorContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<MudBlazor.MudStack>(193);
                                __builder6.AddComponentParameter(194, "Row", true);
                                __builder6.AddAttribute(195, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenComponent<MudBlazor.MudTooltip>(196);
                                    __builder7.AddComponentParameter(197, "Delay", 600d);
                                    __builder7.AddComponentParameter(198, "Text", context.Description);
                                    __builder7.AddComponentParameter(199, "Arrow", true);
                                    __builder7.AddComponentParameter(200, "Placement", MudBlazor.Placement.End);
                                    __builder7.AddComponentParameter(201, "Style", Welletec.GARVANEX.Common.StringExtensions.Empty(context.Description) ? "visibility:hidden" : "max-width:420px; overflow-wrap:anywhere;visibility:hidden");
                                    __builder7.AddAttribute(202, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                        __builder8.OpenComponent<MudBlazor.MudButton>(203);
                                        __builder8.AddComponentParameter(204, "Variant", MudBlazor.Variant.Text);
                                        __builder8.AddComponentParameter(205, "Size", MudBlazor.Size.Small);
                                        __builder8.AddComponentParameter(206, "id", context.Id);
                                        __builder8.AddComponentParameter(207, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GroupButtonClick(context)));
                                        __builder8.AddComponentParameter(208, "Style", this.GetButtonStyle(context));
                                        __builder8.AddComponentParameter(209, "ActivatedValue", context);
                                        __builder8.AddComponentParameter(210, "ActivatedValueChanged", EventCallback.Factory.CreateInferred<GroupModel>(this, __value => context = __value, context));
                                        __builder8.AddAttribute(211, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            // Status marks drawn before the name: one for pinned
                                            // groups, one for dynamic groups, and one for isolated
                                            // groups.
                                            if (context.Fix)
                                            {
                                                __builder9.OpenComponent<MudBlazor.MudIcon>(212);
                                                __builder9.AddComponentParameter(213, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M19,12.87c0-0.47-0.34-0.85-0.8-0.98C16.93,11.54,16,10.38,16,9V4l1,0 c0.55,0,1-0.45,1-1c0-0.55-0.45-1-1-1H7C6.45,2,6,2.45,6,3c0,0.55,0.45,1,1,1l1,0v5c0,1.38-0.93,2.54-2.2,2.89 C5.34,12.02,5,12.4,5,12.87V13c0,0.55,0.45,1,1,1h4.98L11,21c0,0.55,0.45,1,1,1c0.55,0,1-0.45,1-1l-0.02-7H18c0.55,0,1-0.45,1-1 V12.87z\" fill-rule=\"evenodd\"/></g>");
                                                __builder9.AddComponentParameter(214, "Color", MudBlazor.Color.Info);
                                                __builder9.AddComponentParameter(215, "Style", "width:14px;height:14px;");
                                                __builder9.AddComponentParameter(216, "Class", "mr-1");
                                                __builder9.CloseComponent();
                                            }
                                            if (context.Dynamic)
                                            {
                                                __builder9.OpenComponent<MudBlazor.MudItem>(217);
                                                __builder9.AddComponentParameter(218, "Class", "ml-n1");
                                                __builder9.AddAttribute(219, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                    __builder10.OpenComponent<MudBlazor.MudTooltip>(220);
                                                    // The tooltip shows the dynamic group's last update
                                                    // time in dd.MM.yy HH:mm format.
                                                    __builder10.AddComponentParameter(221, "Text", "Данные обновлены " + context.UpdatedAt.ToString("dd.MM.yy HH:mm") + " ");
                                                    __builder10.AddAttribute(222, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                        // While the group is updating, a spinner replaces
                                                        // the refresh button, so a second UpdateGroup cannot
                                                        // be started from this row.
                                                        if (context.UpdateProcessed)
                                                        {
                                                            __builder11.OpenComponent<MudBlazor.MudProgressCircular>(223);
                                                            __builder11.AddComponentParameter(224, "Size", MudBlazor.Size.Small);
                                                            __builder11.AddComponentParameter(225, "Class", "mr-1");
                                                            __builder11.AddComponentParameter(226, "Style", "color: #42A5F5; width:14px;height:14px;");
                                                            __builder11.AddComponentParameter(227, "Indeterminate", true);
                                                            __builder11.CloseComponent();
                                                        }
                                                        else
                                                        {
                                                            __builder11.OpenComponent<MudBlazor.MudIconButton>(228);
                                                            __builder11.AddComponentParameter(229, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M11,21h-1l1-7H7.5c-0.88,0-0.33-0.75-0.31-0.78C8.48,10.94,10.42,7.54,13.01,3h1l-1,7h3.51c0.4,0,0.62,0.19,0.4,0.66 C12.97,17.55,11,21,11,21z\"/></g>");
                                                            __builder11.AddComponentParameter(230, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async (MouseEventArgs e) => await UpdateGroup(context)));
                                                            __builder11.AddComponentParameter(231, "Class", "mr-1");
                                                            __builder11.AddComponentParameter(232, "Style", "width:14px;height:14px");
                                                            __builder11.CloseComponent();
                                                        }
                                                    }
                                                    ));
                                                    __builder10.CloseComponent();
                                                }
                                                ));
                                                __builder9.CloseComponent();
                                            }
                                            if (context.Isolated)
                                            {
                                                __builder9.OpenComponent<MudBlazor.MudIcon>(233);
                                                __builder9.AddComponentParameter(234, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 20v-6h4v6h5v-8h3L12 3 2 12h3v8z\"/>");
                                                __builder9.AddComponentParameter(235, "Color", MudBlazor.Color.Default);
                                                __builder9.AddComponentParameter(236, "Style", "width:16px;height:16px;");
                                                __builder9.AddComponentParameter(237, "Class", "mr-1 mt-n1");
                                                __builder9.CloseComponent();
                                            }
                                            __builder9.AddContent(238, context.Name);
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                    }
                                    ));
                                    __builder7.CloseComponent();
                                    // The group with Id -100 gets an extra icon next to its
                                    // button.
                                    if (context.Id == -100)
                                    {
                                        __builder7.OpenComponent<MudBlazor.MudIcon>(239);
                                        __builder7.AddComponentParameter(240, "Icon", "<g><g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g></g><g><path d=\"M12,8.89L12.94,12h2.82l-2.27,1.62l0.93,3.01L12,14.79l-2.42,1.84l0.93-3.01L8.24,12h2.82L12,8.89 M12,2l-2.42,8H2 l6.17,4.41L5.83,22L12,17.31L18.18,22l-2.35-7.59L22,10h-7.58L12,2L12,2z\"/></g>");
                                        __builder7.AddComponentParameter(241, "Style", "height:16px;width:16px");
                                        __builder7.AddComponentParameter(242, "Class", "ml-n5 mt-0");
                                        __builder7.CloseComponent();
                                    }
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.AddAttribute(243, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                // Menu items exist only outside task mode and for users who are
                                // not read-only. All of them are disabled for groups with Id 0 or
                                // below. Edit is also disabled for domain groups. The pin entry
                                // switches between Fix and Unfix according to the group's current
                                // state.
                                if ((!TaskRegim) && (!session.user.ReaderOnly))
                                {
                                    __builder6.OpenComponent<MudBlazor.MudMenuItem>(244);
                                    __builder6.AddComponentParameter(245, "Disabled", (context.Id <= 0) || !DeleteEnabled());
                                    __builder6.AddComponentParameter(246, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteGroup(context)));
                                    __builder6.AddAttribute(247, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.AddMarkupContent(248, "Удалить");
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(249, "\r\n\t\t\t\t\t\t\t\t\t");
                                    __builder6.OpenComponent<MudBlazor.MudMenuItem>(250);
                                    __builder6.AddComponentParameter(251, "Disabled", (context.Id <= 0) || context.DomainGroup);
                                    __builder6.AddComponentParameter(252, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditGroup(context)));
                                    __builder6.AddAttribute(253, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.AddMarkupContent(254, "Изменить");
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                    if (!context.Fix)
                                    {
                                        __builder6.OpenComponent<MudBlazor.MudMenuItem>(255);
                                        __builder6.AddComponentParameter(256, "Disabled", (context.Id <= 0));
                                        __builder6.AddComponentParameter(257, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => FixGroup(context)));
                                        __builder6.AddAttribute(258, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                            __builder7.AddMarkupContent(259, "Закрепить");
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                    }
                                    else
                                    {
                                        __builder6.OpenComponent<MudBlazor.MudMenuItem>(260);
                                        __builder6.AddComponentParameter(261, "Disabled", (context.Id <= 0));
                                        __builder6.AddComponentParameter(262, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UnfixGroup(context)));
                                        __builder6.AddAttribute(263, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                            __builder7.AddMarkupContent(264, "Открепить");
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                    }
                                }
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }));
                    // Captures the table so the keyboard handlers can set its SelectedItem.
                    __builder3.AddComponentReferenceCapture(265, (__value) => {
                        GroupTable = (MudBlazor.MudTable<Welletec.GARVANEX.Console.Data.GroupModel>)__value;
                    }
                    );
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
