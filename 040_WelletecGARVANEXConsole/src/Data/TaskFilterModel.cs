/*
 * Holds a named task-list filter made of selectable lists (command types, command states, OS,
 * users), text fields and shortcut flags (mine only, autotasks only, delayed only, archive).
 * SelectData wraps each list entry and raises SelectedChanged whenever its flag is assigned. Many
 * handlers on that event only set Updated, and Updated marks the filter as changed. Shortcut
 * setters select entries in the matching list and then call Apply, which clears a shortcut flag
 * when the selection no longer matches it and then raises FilterNotify. The command-type list is
 * rebuilt by FillCommands only when SelectedOS changes, and the user list is filled from the
 * database by FillUsers. Clone and Get both rely on the OS being copied before command types.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// SelectedChanged is raised on every assignment to IsSelected, even when the value does not
    /// change.
    /// </summary>
    public class SelectData<T>
    {
        public event EventHandler? SelectedChanged;
        public T Data { get; set; }
        public string Display { get; set; } = default!;
        public string ToString()
        {
            return Display;
        }
        private bool isSelected = false;
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value;
                SelectedChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// The constructor sets IsSelected through the property, but nothing can be subscribed yet,
        /// so no handler runs.
        /// </summary>
        public SelectData(T data, string display, bool isSelected = false)
        {
            Data = data;
            Display = display;
            IsSelected = isSelected;
        }
        public void Select( bool select )
        { 
            IsSelected = select;
        }
    }
    public partial class TaskFilterModel
    {
        public event EventHandler? FilterNotify;

        /// <summary>
        /// OS entries are created here, and command states get one entry per distinct enum value
        /// (Distinct drops aliases that share a value). CommandTypeFilter stays empty until
        /// SelectedOS changes, and UserFilter stays empty until FillUsers runs.
        /// </summary>
        public TaskFilterModel(string name, string username, ILogger logger)
        {
            Name = name;
            Username = username;
            Logger = logger;
            OSFilter.Add(new SelectData<OSType>(OpSystem.Windows, OpSystem.Windows.Name));
            OSFilter.Add(new SelectData<OSType>(OpSystem.Linux, OpSystem.Linux.Name));
            foreach (TaskCommandState st in Enum.GetValues<TaskCommandState>().Distinct())
                CommandStateFilter.Add(new SelectData<TaskCommandState>(st, st.ToName()));
        }
        public event EventHandler? MineOnlyNotify;
        public event EventHandler? AutotaskOnlyNotify;
        public event EventHandler? ArchiveNotify;
        public event EventHandler? DelayedTasksOnlyNotify;
        public string Name { get; set; } 
        /// <summary>
        /// Set to true by most edits and by Apply. Clone resets it to false.
        /// </summary>
        public bool? Updated
        {
            get;
            set;
        } = default!;
        public string? TaskSQL {  get; set; }

        public List<SelectData<ConsoleCommandType>> CommandTypeFilter = new();
        public List<SelectData<TaskCommandState>> CommandStateFilter = new();
        public List<SelectData<OSType>> OSFilter = new();
        public List<SelectData<string>> UserFilter = new();
        string Username;
        DateInterval _dateInterval;
        public DateInterval dateInterval
        {
            get { return _dateInterval; }
        }

        /// <summary>
        /// Replaces the interval reference and writes the caller's source name to the console info
        /// output.
        /// </summary>
        public void SetDateInterval(DateInterval newDateInterval, string source)
        {
            _dateInterval = newDateInterval;
            CommonData.ConsoleInfo($"\nSet TaskFilterModel({Name},{Username}).DateInterval << {source}");
        }
        ILogger Logger { get; set; }
        public string? ProductName { get; set; } = default!;
        public string? HostName { get; set; }= default!;
        string? taskName = default!;
        /// <summary>
        /// Marks the filter as changed but does not call Apply or raise any event.
        /// </summary>
        public string? TaskName
        {
            get { return taskName; }
            set
            {
                taskName = value;
                Updated = true;
            }
        }
        //UnregField: Фильтр номеру задачи
        int? taskNumber = default!;
        public int? TaskNumber
        {
            get {return taskNumber; }
            set { taskNumber = value;
                Updated = true;
            }
        }
        bool? archive = default!;
        /// <summary>
        /// Raises ArchiveNotify with the boolean as sender and DataEventArgs carrying the value and
        /// Username, then marks the filter changed and applies it.
        /// </summary>
        public bool? Archive { 
            get {
                return archive; 
            }
            set {
                archive = value;
                ArchiveNotify?.Invoke(mineOnly, new DataEventArgs(INTERNAL_EVENT.VALUE_SET, archive, Username));
                Updated = true;
                Apply();
            }
        }
        //UnregField: Фильтр Автор создает запись только при выборе CheckBox. Сам список фильтра авторов заполняется запросом к БД
        bool mineOnly = false;
        /// <summary>
        /// When true, only the user entry equal to Username, ignoring case, is selected: a Username
        /// of "admin" matches an entry "ADMIN". When false, all users are cleared. Each assignment
        /// fires SelectedChanged, and the closing Apply keeps the flag only if that selection
        /// holds.
        /// </summary>
        public bool MineOnly
        {
            get { return mineOnly; }
            set
            {
                mineOnly = value;
                MineOnlyNotify?.Invoke(mineOnly, new DataEventArgs(INTERNAL_EVENT.VALUE_SET, mineOnly, Username));
                Updated = true;
                if (UserFilter.Count > 0)
                {
                    foreach (SelectData<string> u in UserFilter)
                    {
                       if (mineOnly)
                            u.IsSelected = u.Data.Equals(Username, StringComparison.InvariantCultureIgnoreCase);
                        else u.IsSelected = false;
                    }
                }
                Apply();
            }
        }
        bool autotasksOnly = false;
        /// <summary>
        /// Works like MineOnly but selects the user entry matching TaskModel.AutotaskAuthor. Apply
        /// does not check this flag later.
        /// </summary>
        public bool AutotasksOnly
        {
            get { return autotasksOnly; }
            set
            {
                autotasksOnly = value;
                AutotaskOnlyNotify?.Invoke(autotasksOnly, new DataEventArgs(INTERNAL_EVENT.VALUE_SET, autotasksOnly, Username));
                Updated = true;
                if (UserFilter.Count > 0)
                {
                    foreach (SelectData<string> u in UserFilter)
                    {
                        if (autotasksOnly)
                            u.IsSelected = u.Data.Equals(TaskModel.AutotaskAuthor, StringComparison.InvariantCultureIgnoreCase);
                        else u.IsSelected = false;
                    }
                }
                Apply();
            }
        }
        bool delayedTasksOnly = false;
        /// <summary>
        /// When true, only the PreparingAgent state is selected, and when false all states are
        /// cleared.
        /// </summary>
        public bool DelayedTasksOnly
        {
            get { return delayedTasksOnly; }
            set
            {
                delayedTasksOnly = value;
                DelayedTasksOnlyNotify?.Invoke(delayedTasksOnly, new DataEventArgs(INTERNAL_EVENT.VALUE_SET, delayedTasksOnly, Username));
                Updated = true;
                if(!value)
                    CommandStateFilter.ForEach(s => s.IsSelected = false);
                else CommandStateFilter.ForEach(s => s.IsSelected = s.Data == TaskCommandState.PreparingAgent);
                Apply();
            }
        }
        SelectData<OSType>? selectedOS = default!;
        /// <summary>
        /// Acts only on a real change, so assigning null while no OS is set neither rebuilds the
        /// commands nor marks the filter. Entries are matched by Display, and the command list is
        /// rebuilt for the new OS.
        /// </summary>
        public SelectData<OSType>?  SelectedOS {
            get { return selectedOS; }
            set
            {
                if (selectedOS != value)
                {
                    selectedOS = value;
                    if (selectedOS == null)
                        OSFilter.ForEach(os => os.IsSelected = false);
                    else OSFilter.ForEach(os => os.IsSelected = os.Display == selectedOS.Display);
                    FillCommands();
                    Updated = true;
                }
            }
        }
        /// <summary>
        /// Counts only list selections and the three text fields. TaskNumber, Archive and the
        /// shortcut flags are not checked on their own.
        /// </summary>
        public bool IsSet() {
            return
                    CommandTypeFilter.Any(c => c.IsSelected == true)
                || CommandStateFilter.Any(c => c.IsSelected == true)
                || OSFilter.Any(c => c.IsSelected == true)
                || UserFilter.Any(c => c.IsSelected == true)
                || !string.IsNullOrEmpty(ProductName)
                || !string.IsNullOrEmpty(HostName)
                || !string.IsNullOrEmpty(TaskName);
        }
        public TaskFilterModel Clone(string filterName)
        {
            // The copy starts with the constructor's OS and state lists, an empty command list and
            // no users.
            TaskFilterModel taskFilter = new(filterName, Username, Logger);

            // The OS is copied first because setting SelectedOS on the copy runs FillCommands, and
            // the command-type loop below can only find entries once they exist.
            foreach (SelectData<OSType> os in OSFilter)
            {
                taskFilter.OSFilter.Find(cd => cd.Display == os.Display)?.Select(os.IsSelected);
                if (os.IsSelected)
                {
                    taskFilter.SelectedOS = taskFilter.OSFilter.Find(cd => cd.Display == os.Display);
                }
            }
            foreach (SelectData<ConsoleCommandType> comm in CommandTypeFilter)
            {
                taskFilter.CommandTypeFilter
                    .Find(cd => cd.Display == comm.Display)
                    ?.Select(comm.IsSelected);
            }
            foreach (SelectData<TaskCommandState> state in CommandStateFilter)
            {
                taskFilter.CommandStateFilter
                    .Find(cd => cd.Display == state.Display)
                    ?.Select(state.IsSelected);
            }
            // Users are added as new entries, since the copy has none yet.
            foreach (SelectData<string> user in UserFilter)
            {
                taskFilter.UserFilter.Add(new SelectData<string>(user.Data, user.Display, user.IsSelected));
            }
            taskFilter.ProductName = ProductName;
            taskFilter.HostName = HostName;
            // The field is set directly so the MineOnly setter does not reselect users or call
            // Apply. TaskName, TaskNumber, Archive, AutotasksOnly and DelayedTasksOnly keep the
            // copy's defaults.
            taskFilter.mineOnly = mineOnly;
            taskFilter.dateInterval.Copy(dateInterval);
            // Reset last, because the setters used above set it to true.
            taskFilter.Updated = false;
            return taskFilter;
        }
        /// <summary>
        /// mineOnly survives only if at least one selected user equals Username and no other user
        /// is selected. With "admin" and "operator" both selected, the flag is cleared. The fields
        /// are written directly, so no setter runs again.
        /// </summary>
        public void Apply()
        {
            bool hasUserAlsoMine = false;
            bool hasOtherThanMine = false;
            if(mineOnly)
            {
                foreach(SelectData<string> u in UserFilter)
                {
                    if (u.IsSelected)
                    {
                        if (u.Data.Equals(Username, StringComparison.InvariantCultureIgnoreCase))
                            hasUserAlsoMine = true;
                        else hasOtherThanMine = true;
                    }
                }
                if(hasOtherThanMine || !hasUserAlsoMine)
                    mineOnly = false;
            }    
            bool hasOtherThanDelayed = false;
            bool hasDelayed = false;
            if (delayedTasksOnly)
            {
                foreach (SelectData<TaskCommandState> cs in CommandStateFilter)
                {
                    if (cs.IsSelected)
                    {
                        if (cs.Data == TaskCommandState.PreparingAgent)
                            hasDelayed = true;
                        else hasOtherThanDelayed = true;
                    }
                }
            }
            // Outside the if, so this also runs when the flag is already false. When the flag is
            // true, it is kept only if PreparingAgent is the sole selected state.
            if (hasOtherThanDelayed || !hasDelayed)
                delayedTasksOnly = false;

            Updated = true;
            FilterNotify?.Invoke(this, EventArgs.Empty);
        }
        public void Get(TaskFilterModel source)
        {
            // Selections are matched by Display. Setting SelectedOS first runs FillCommands, so
            // command entries exist before the command loop below copies selections.
            foreach (SelectData<OSType> os in source.OSFilter)
            {
                OSFilter.Find(cd => cd.Display == os.Display)?.Select(os.IsSelected);
                if (os.IsSelected)
                {
                    SelectedOS = source.OSFilter.Find(cd => cd.Display == os.Display);
                }
            }
            foreach(SelectData<ConsoleCommandType> comm in source.CommandTypeFilter)
            {
                CommandTypeFilter.Find(cd => cd.Display == comm.Display)?.Select(comm.IsSelected);
            }
            foreach (SelectData<TaskCommandState> state in source.CommandStateFilter)
            {
                CommandStateFilter.Find(cd => cd.Display == state.Display)?.Select(state.IsSelected);
            }
            foreach (SelectData<string> user in source.UserFilter)
            {
                // Only users already in this filter's list are matched, so FillUsers must have run
                // here first.
                UserFilter.Find(cd => cd.Display == user.Display)?.Select(user.IsSelected);
            }
            // SelectedOS ends up as the same object the source holds. TaskName, TaskNumber,
            // Archive and the shortcut flags are not copied, and neither Apply nor FilterNotify
            // runs.
            SelectedOS = source.SelectedOS;
            ProductName = source.ProductName;
            HostName = source.HostName;
        }
        public void Clear()
        {
            // Commands are cleared before SelectedOS is set to null. If that assignment rebuilds
            // the list, it then finds nothing to reselect.
            CommandTypeFilter.ForEach( d => d.IsSelected = false );
            CommandStateFilter.ForEach( d => d.IsSelected = false );
            OSFilter.ForEach(d => d.IsSelected = false );
            UserFilter.ForEach(d => d.IsSelected = false );
            ProductName = string.Empty;
            HostName = string.Empty;
            // Backing fields are written directly so the MineOnly setter's reselection and Apply
            // do not run. AutotasksOnly, DelayedTasksOnly and Archive are left as they are.
            taskName = string.Empty;
            taskNumber = default;
            mineOnly = false;
            SelectedOS = null;
            Updated = true;
        }
        private void FillCommands()
        {
            // Remembers the selected command codes so they can be selected again after the list is
            // rebuilt.
            List<int> selectedIndexes = new List<int>();
            foreach (SelectData<ConsoleCommandType> c in CommandTypeFilter)
            {
                if (c.IsSelected)
                {
                    selectedIndexes.Add((int)c.Data);
                }
            }
            EnumObservableCollection ctypes = new();
            ctypes.ToObservableCollection<ConsoleCommandType>();
            CommandTypeFilter.Clear();
            // An OS whose name contains 'x' gets only the first code list, any other OS gets only
            // the second, and no OS gets both. Labels carry a " <Linux>" or " <Windows>" suffix,
            // so the same code could appear under both groups.
            List<int> commandCodesLinux = new() { 4, 5, 9, 11, 13, 14};
            List<int> commandCodesWindows = new() { 15, 16, 17, 18, 19, 20, 21, 22 };
            if (SelectedOS == null || SelectedOS.Data.Name.Contains('x'))
            {
                foreach (var c in ctypes.Items.Where(e => commandCodesLinux.Contains(e.Index)))
                {
                    CommandTypeFilter.Add(new SelectData<ConsoleCommandType>((ConsoleCommandType)c.Index, ((ConsoleCommandType)c.Index).ToName() + " <Linux>"));
                }
            }
            if (SelectedOS == null || !SelectedOS.Data.Name.Contains('x'))
            {
                foreach (var c in ctypes.Items.Where(e => commandCodesWindows.Contains(e.Index)))
                {
                    CommandTypeFilter.Add(new SelectData<ConsoleCommandType>((ConsoleCommandType)c.Index, ((ConsoleCommandType)c.Index).ToName() + " <Windows>"));
                }
            }
            // The handler is attached before restoring a selection, so each restored entry also
            // sets Updated.
            foreach (SelectData<ConsoleCommandType> c in CommandTypeFilter)
            {
                c.SelectedChanged += (object sender, EventArgs eventArgs) => { Updated = true; };
                if (selectedIndexes.Count > 0)
                {
                    if (selectedIndexes.Contains((int)c.Data))
                    {
                        c.IsSelected = true;
                    }
                }
            }
        }
        private void OnSelectOS(object sender, EventArgs eArgs)
        {
            FillCommands();
        }
        /// <summary>
        /// Adds each database user not already listed, compared exactly and case-sensitively. Then
        /// every entry, old or new, gets a handler that sets Updated.
        /// </summary>
        public void FillUsers(ConsolePGSQLEngine pgEngine)
        {
            List<string> users = pgEngine.GetTaskUsers();
            if (users.Count() > 0)
                foreach (string s in users)
                {
                    if (!UserFilter.Any(u => u.Data.ToString()!.Equals( s )))
                    {
                        UserFilter.Add(new SelectData<string>(s, s));
                    }
                }
            foreach (SelectData<string> u in UserFilter)
            {
                u.SelectedChanged += (object sender, EventArgs eventArgs) => { Updated = true; };
            }
        }
        private void OnMineOnly(object sender, EventArgs eventArgs)
        {
            Updated = true;
        }
        private void OnAutotasksOnly(object sender, EventArgs eventArgs)
        {
            Updated = true;
        }
    }
}
