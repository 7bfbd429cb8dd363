/*
 * Wraps a shared HostBase in HostModel, which adds per-view state for the console UI: selection,
 * filter flags, expansion and task validation results. Most host properties read and write
 * straight through to Main. Selection is stored in one of two flags, chosen by the parent list's
 * TaskJoin mode, and any change is reported through SelectorNotify. Also defines BlockInfo, which
 * describes who has locked a host and for which task, along with small records for a host's
 * current command state and its product info. Database lookups are delegated to HostGetter and
 * EventGetter, which are created for each call.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using System.Collections.Concurrent;
using System.Net.Sockets;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting.Server;

using Welletec.GARVANEX.Grpc;
using MudBlazor;
using Microsoft.AspNetCore.Mvc;
using Welletec.GARVANEX.Common;
using Npgsql;
using Grpc.Net.Client.Configuration;
using System.Net.Http.Json;

namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// A UI view over one HostBase. Several HostModel instances can share the same Main, so changes
    /// to forwarded properties such as State or Block are seen by all of them, while selection and
    /// filter flags belong to each model separately.
    /// </summary>
    public class HostModel
    {
        public event EventHandler? SelectorNotify;

        public int HostId { get => Main.HostId; set => Main.HostId = value; }
        public int OrderNum { get => Main.OrderNum; set => Main.OrderNum = value; }
        public string AgentId { get => Main.AgentId; set => Main.AgentId = value; }
        public bool Is64bitOS { get => Main.Is64bitOS; set => Main.Is64bitOS = value; }
        public PlatformID PlatformID { get => Main.PlatformID; set => Main.PlatformID = value; }
        public bool Linux => Main.Linux;
        public bool TurnedOn => Main.TurnedOn;
        public bool Test => Main.Test;
        public LinuxPacket LinuxPacket => Main.LinuxPacket;
        public string HostName { get => Main.HostName; set => Main.HostName = value; }
        public string HostFullName => Main.HostFullName;
        public string IP { get => Main.IP; set => Main.IP = value; }
        public BlockInfo Block { get => Main.Block; set => Main.Block = value; }
        public List<int> inGroups => Main.inGroups;
        public bool Busy { get => Main?.Busy ?? false; set => Main.Busy = value; }
        public HostState State { get => Main.State; set => Main.State = value; }
        public bool Licensed => Main.Licensed;
        public bool Server => Main.Server;
        public bool Isolated => Main.Isolated;
        public long FreeSpace { get => Main.FreeSpace; set => Main.FreeSpace = value; }

        public bool FilterSuit { get; set; } = true;
        public bool QuickFilterSuit { get; set; } = true;

        public bool IsVisible { get; set; } = true;
        public HostBase Main { get; set; }

        public bool IsExpanded { get; set; } = false;
        private bool isSelectedForTask = false;
        private bool isSelected = false;
        public HostList? Parent { get; set; }
        /// <summary>
        /// With a parent list in TaskJoin mode, reads and writes go to isSelectedForTask. Otherwise
        /// they go to isSelected, so a task selection never overwrites the normal selection.
        /// SelectorNotify is raised only when the active flag really changes.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                if (Parent != null)
                {
                    if (Parent.TaskJoin) return isSelectedForTask;
                    else return isSelected;
                }
                else return isSelected;
            }
            set
            {
                if (Parent != null && Parent.TaskJoin)
                {
                    if (isSelectedForTask != value)
                    {
                        isSelectedForTask = value;
                        SelectorNotify?.Invoke(this, new ConsoleCommon.DataEventArgs(ConsoleCommon.INTERNAL_EVENT.SELECT, this));
                    }
                }
                else
                {
                    if (isSelected != value)
                    {
                        isSelected = value;
                        SelectorNotify?.Invoke(this, new ConsoleCommon.DataEventArgs(ConsoleCommon.INTERNAL_EVENT.SELECT, this));
                    }
                }
            }
        }
        public bool InSelectedGroup { get; set; } = false;

        /// <summary>
        /// Positive ids are real groups. Dynamic groups are matched against their search results by
        /// HostId, and static ones against inGroups. Fixed negative ids stand for built-in sets: -1
        /// is every host that is not isolated, -2 the selected hosts, -3 the unselected ones and
        /// -100 servers. Id 0 and any other value yield false.
        /// </summary>
        public bool InGroup(GroupModel group)
        {
            if (group.Id > 0)
            {
                if (group.Dynamic)
                {
                    // A dynamic group whose search has not produced results yet contains no hosts.
                    if (group.GroupSearchModel?.Results == null) return false;
                    return group.GroupSearchModel.Results.Contains(HostId);
                }
                return inGroups.Contains(group.Id);
            }
            else if (group.Id == -1)
            {
                return !Isolated;
            }
            else if (group.Id == -2)
                return IsSelected;
            else if (group.Id == -3)
                return !IsSelected;
            else if (group.Id == -100)
                return Server;
            return false;
        }

        /// <summary>
        /// The host counts as applicable when no validation message has Error level. Warning-only
        /// messages leave it applicable and make HasWarnings true.
        /// </summary>
        public bool IsApplicable => ValidateErrorMessages.Where(m => m.Level == HostValidateLevel.Error).Count() == 0;
        public bool HasWarnings => ValidateErrorMessages.Where(m => m.Level == HostValidateLevel.Warning).Count() > 0;

        /// <summary>
        /// Each null argument turns its check off. A value requires a match: LiveOnly=true needs an
        /// ONLINE host, and WinOnly=true needs Linux to be false. For example, with LiveOnly=true,
        /// WinOnly=null, SelectedOnly=false and TestOnly=null, an online host that is not selected
        /// suits the filter. The result is stored in QuickFilterSuit.
        /// </summary>
        public void QuickFilter(bool? LiveOnly, bool? WinOnly, bool? SelectedOnly, bool? TestOnly)
        {
            if (
            (!LiveOnly.HasValue || LiveOnly.HasValue && TurnedOn == LiveOnly) &&
            (!WinOnly.HasValue || WinOnly.HasValue && Linux == !WinOnly) &&
            (!TestOnly.HasValue || TestOnly.HasValue && Test == TestOnly)
            &&
            (!SelectedOnly.HasValue || SelectedOnly.HasValue && IsSelected == SelectedOnly)
            )
                QuickFilterSuit = true;
            else
                QuickFilterSuit = false;
        }
        public string? ValidateMessage { get; set; } = null;
        public List<HostValidateMessage> ValidateErrorMessages { get; set; } = new List<HostValidateMessage>();
        
        public TaskCommandState? HostTaskCommandState { get; set; } = TaskCommandState.UNKNOW;
        public bool StrangerOS { get; set; } = false;


        public HostModel(HostBase hostBase)
        {
            Main = hostBase;
        }

        /// <summary>
        /// The new model shares the source's Main but starts unselected, collapsed, visible and
        /// passing the filter. Validation messages and the command state are not carried over.
        /// </summary>
        public HostModel(HostModel source)
        {
            Main = source.Main;
            IsExpanded = false;
            isSelected = false;
            InSelectedGroup = false;
            FilterSuit = true;
            IsVisible = true;
        }

        public string GetIcon()
        {
            return ConsoleUtils.GetPlatformIcon(PlatformID);
        }
        /// <summary>
        /// Checks run in order of priority: an unlicensed host shows Secondary even if it is busy,
        /// then an unknown state shows Dark, then busy shows Primary, and anything else shows
        /// Success.
        /// </summary>
        public Color GetStateColor()
        {
            if (!Main.Licensed) return Color.Secondary;
            if (State == HostState.UNKNOW) return Color.Dark;
            if (Busy) return Color.Primary;
            return Color.Success;
        }
        public Color GetOccupantColor(string CurrentUsername)
        {
            if (Block.Who.Equals(CurrentUsername)) return Color.Default;
            return Color.Dark;
        }
        public bool Occupied => !string.IsNullOrEmpty(Block.Who);
        /// <summary>
        /// These compare Block.Who exactly, case included, whereas Stranger ignores case. An empty
        /// Who means nobody holds the host, so NoOccupiedFor is true both when the host is free and
        /// when the given user holds it.
        /// </summary>
        public bool OccupiedNot(string username) => !string.IsNullOrEmpty(Block.Who) && !Block.Who.Equals(username);
        public bool OccupiedBy(string username) => !string.IsNullOrEmpty(Block.Who) && Block.Who.Equals(username);
        public bool NoOccupiedFor(string username) => string.IsNullOrEmpty(Block.Who) || (!string.IsNullOrEmpty(Block.Who) && Block.Who.Equals(username));
        public async Task UpdateHostStateAsync(ConsolePGSQLEngine pgEngine)
        {
            await UpdateFromDBAsync(pgEngine);
        }
        public List<EventModel> GetEvents(ConsolePGSQLEngine pgEngine, DateRange dateRange)
        {
            return new EventGetter(pgEngine).GetHostEvents(HostId, dateRange);
        }

        public async Task<(bool, string)> UpdateFromDBAsync(ConsolePGSQLEngine pgEngine, NpgsqlConnection? conn = null)
        {
            return await Main.UpdateFromDBAsync(pgEngine, conn);
        }

        public void UpdateHostInGroups(ConsolePGSQLEngine pgEngine, NpgsqlConnection? conn = null)
        {
            new HostGetter(pgEngine).UpdateHostInGroups(Main, conn);
        }

        public async Task<bool> UpdateHostBlockedBy(ConsolePGSQLEngine pgEngine, NpgsqlConnection? conn = null)
        {
            return await Main.UpdateHostBlockedBy(pgEngine, null);
        }
        public TaskResult GetHostTaskResult(ConsolePGSQLEngine pgEngine, int hostId, int taskId)
        {
            return new HostGetter(pgEngine).GetHostTaskResult(hostId, taskId);
        }
        public async Task<TaskResult> GetHostTaskResultAsync(ConsolePGSQLEngine pgEngine, int hostId, int taskId)
        {
            return await new HostGetter(pgEngine).GetHostTaskResultAsync(hostId, taskId);
        }
        public async Task<List<TaskResult>> GetHostTaskResultAsync(ConsolePGSQLEngine pgEngine, HashSet<(int, int)> results, int lookForTaskId = 0)
        {
            return await new HostGetter(pgEngine).GetHostTaskResultAsync(results, lookForTaskId);
        }
        public List<TaskCompleteInfo> GetHostTasksInfo(ConsolePGSQLEngine pgEngine, DateRange dateRange, string admin, ConsoleCommandType? commandType)
        {
            return new HostGetter(pgEngine).GetHostTaskInfo(HostId, dateRange, admin, commandType);
        }
        public List<TaskCompleteInfo> GetHostTaskInfo(ConsolePGSQLEngine pgEngine, int taskId)
        {
            return new HostGetter(pgEngine).GetTaskCompleteInfo(taskId, HostId);
        }
        
        /// <summary>
        /// True when someone other than username holds the host, comparing names without regard to
        /// case. For example, a host held by "Admin" is not a stranger for "admin".
        /// </summary>
        public bool Stranger(string username)
        {
            if (!string.IsNullOrEmpty(Block.Who) && !Block.Who.Equals(username, StringComparison.InvariantCultureIgnoreCase))
                return true;
            return false;
        }
        /// <summary>
        /// Only messages from the Command group are removed, so messages from other validation
        /// groups survive a new command validation. A null list is replaced with an empty one.
        /// </summary>
        public void ValidateCommandReset()
        {
            if (ValidateErrorMessages == null) ValidateErrorMessages = new List<HostValidateMessage>();
            else ValidateErrorMessages.RemoveAll(FilterByValidateCommandGroup);
        }
        static bool FilterByValidateCommandGroup(HostValidateMessage m)
        {
            return m.ValidateGroup == HostValidateGroup.Command;
        }

        /// <summary>
        /// The IP is returned only when the host is online, an IP is known, and extracting the
        /// computer name left the full name unchanged. Otherwise the full name is returned.
        /// </summary>
        public string GetHostAddress()
        {
            string address = HostFullName;
            if (State == HostState.ONLINE && !IP.Empty() && HostName == HostFullName)
            {
                address = IP;
            }
            return address;
        }
        /// <summary>
        /// Task colouring puts a foreign OS first, then errors, then warnings, and only after those
        /// falls back to the state and busy checks also used by GetStateColor.
        /// </summary>
        public Color GetTaskStateColor()
        {
            if (StrangerOS) return Color.Error;
            if (!IsApplicable) return Color.Secondary;
            if (HasWarnings) return Color.Warning;
            if (State == HostState.UNKNOW) return Color.Dark;
            if (Busy) return Color.Primary;
            return Color.Success;
        }
        public string GetCommandState()
        {
            return HostTaskCommandState?.Short() ?? "";
        }
    }
    public class HostFound
    {
        public HostModel host;
        public bool selected { get => host.IsSelected; set => host.IsSelected = value; }
        public bool filterSuit { get; set; } = false;
    }

    /// <summary>
    /// Lock record for a host. An empty Who means unlocked, and Unlock puts every field back to
    /// that state.
    /// </summary>
    public class BlockInfo
    {
        public int HostId;
        public string Who { get; set; } = string.Empty;
        public DateTime? LockDate { get; set; }
        public DateTime? UnlockDate { get; set; }
        public int TaskId { get; set; } = 0;
        public TaskCommandState TaskStatus { get; set; } = TaskCommandState.UNKNOW;
        public bool IsLocked => !string.IsNullOrEmpty(Who);
        public bool IsAnotherUserLocked(string Username)
        {
            return !string.IsNullOrWhiteSpace(Who) && !Who.Equals(Username);
        }
        public void Unlock()
        {
            Who = string.Empty;
            LockDate = null;
            UnlockDate = null;
            TaskId = 0;
            TaskStatus = TaskCommandState.UNKNOW;
        }
        /// <summary>
        /// Builds the lock holder's name, then the task number when TaskId is not 0, then the lock
        /// time. For example, Who "ivan", TaskId 7 and a lock at 05.03.24 14:30 give "ivan Задача №
        /// 7 05.03.24 14:30". With no lock date the text ends in a trailing space.
        /// </summary>
        public string BlockedbyInfo
        {
            get
            {
                string dt = "";
                if (LockDate.HasValue)
                    dt = LockDate.Value.ToString("dd.MM.yy HH:mm");
                if (TaskId == 0)
                {
                    return $"{Who}" + $" {dt}";
                }
                else
                {
                    return $"{Who}" + $" Задача № {TaskId}" + $" {dt}";
                }
            }
        }
        /// <summary>
        /// Only Who, LockDate and TaskId are carried into the new object. UnlockDate, TaskStatus
        /// and HostId take their defaults.
        /// </summary>
        public BlockInfo Copy()
        {
            return new BlockInfo()
            {
                Who = Who,
                LockDate = LockDate,
                TaskId = TaskId,
            };
        }
    }

    public class ActualHostCommandState
    {
        public int TaskId { get; set; }
        public int HostId { get; set; }

        public TaskCommandState CommandState { get; set; }
        public TaskResult TaskResult { get; set;}


        /// <summary>
        /// status is cast straight to TaskCommandState. TaskResult is created only when result text
        /// is present, and stays null otherwise.
        /// </summary>
        public ActualHostCommandState(int id, int taskId, int hostId, int status, DateTime? statusAt, string result)
        {
            TaskId = taskId;
            HostId = hostId;
            CommandState = (TaskCommandState)status;
            if(!string.IsNullOrEmpty(result))
            TaskResult = new TaskResult(id, taskId, hostId, status, statusAt,result);
        }
        /// <summary>
        /// Two instances are equal when TaskId and CommandState match, whatever their HostId or
        /// TaskResult.
        /// </summary>
        public override bool Equals(object? obj)
        {
            var p = obj as ActualHostCommandState;
            if (p == null)
            {
                return false;
            }
            return TaskId == p.TaskId && CommandState == p.CommandState;
        }
    }

    public class HostProductInfo
    {
        public int HostId { get; set; }
        public int Count { get; set; } = 0;
        public Guid PackageCode { get; set; }
        public Guid UpgradeCode { get; set; }
        public VersionInfo InstalledVersion { get; set; }
    }
}
