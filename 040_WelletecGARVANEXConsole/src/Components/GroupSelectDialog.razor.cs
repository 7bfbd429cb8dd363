using Microsoft.AspNetCore.Components;
using MudBlazor;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Console.ConsoleCommon;
namespace Welletec.GARVANEX.Console.Components
{
    public partial class GroupSelectDialog
    {
        /// <summary>
        /// Event inbound data and methods
        /// </summary>
        [Parameter] public HostModel? host { get; set; } = null;
        [Inject] private IDialogService DialogService { get; set; } = null!;
        [Inject] private NavigationManager navigation { get; set; } = null!;
        [CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;
        /// <summary>
        /// Process dialogue mode (select from / add to / remove from groups)
        /// </summary>
        [Parameter] public GroupDialogRegim? regim { get; set; }
        private HashSet<GroupModel> data = [];
        private HashSet<GroupModel> selected = [];
        private bool _serverAgentsSeparate { get; set; }
        private string SubmitText = "OK";
        private bool dense = false;
        private bool hover = true;
        private bool striped = false;
        private bool bordered = false;
        private bool fixed_header = true;
        protected override void OnParametersSet()
        {
            bool hosts_server = false;// Есть серверный агент в группе или выбранных группах
            if (regim == GroupDialogRegim.DeleteFromGroups)
            {
                SubmitText = "Удалить";
                // In the delete mode the typed dialog is for removing hosts from its groups
                if (host == null)
                {
                    // In this case the group selected agents are the collection source 
                    string hosts_id = "";
                    foreach (var i in session.area.hostList.Data.Values.Where(h => h.IsSelected))
                    {
                        hosts_id += $",{i.HostId}";
                        if (i.Server) hosts_server = true;
                    }
                    // Needs at least one selected host: with none, hosts_id is empty and
                    // Substring(1) throws. Substring(1) drops the leading comma, so hosts 3 and 7
                    // give ",3,7" and then "3,7".
                    foreach (GroupModel g in new GroupGetter(session.pgEngine,session.Username).Get("public.group.id IN (SELECT groupid FROM group_host WHERE hostid IN (" + hosts_id.Substring(1) + "))"))
                    {
                        data.Add(g);
                    }
                }
                else if (host != null)
                {
                    // In this case the single hosts groups are the collection source
                    foreach (GroupModel g in new GroupGetter(session.pgEngine,session.Username).Get($"public.group.id IN (SELECT groupid FROM group_host WHERE hostid = {host.HostId})"))
                    {
                        data.Add(g);
                    }
                    hosts_server = host.Server;
                }
            }
            else if (regim == GroupDialogRegim.AddHostsIntoGroup && host != null)
            {
                // In this case collection contains all the non-selected groups
                SubmitText = "Добавить";
                // Get agent groups from dB for correct status data
                // Group must be non-domain and must not contain the host yet
                string query = "SELECT grp.id FROM public.group as grp " +
                               $"LEFT OUTER JOIN (SELECT groupid FROM group_host WHERE hostid = {host.HostId}) as hostGroups ON grp.id = hostGroups.groupid " +
                               "WHERE coalesce(grp.domain,'') = '' AND hostGroups.groupid IS NULL";
                query = "public.group.id IN (" + query + ")";
                foreach (GroupModel g in new GroupGetter(session.pgEngine,session.Username).Get(query))
                {
                    // Only positive ids are listed; the server-agents entry with id -100 is added
                    // after this filter, so it is not affected.
                    if (g.Id > 0) data.Add(g);// С тех пор, как фильтрация проводится индексом, фиктивные группы может и не быть
                }
                // Inverted on purpose: when adding, the server-agents entry is offered only for a
                // host that is not a server agent.
                hosts_server = !host.Server;
            }
            else
            {
                // In this mode the dialog is used for selecting one group
                // The groups should be displayed from local data source
                // Dw, there is no need to know their membership
                SubmitText = "Выбрать";
                // Domain groups and non-positive keys are left out, as in the add mode.
                foreach (var g in session.area.groupList.Data.Where(g => !g.Value.DomainGroup && g.Key > 0))
                {
                    data.Add(g.Value);
                }
                // When selecting, the server-agents entry is always listed if the setting is on.
                hosts_server = true;
            }
            // Both flags must hold: the setting enables the entry, and hosts_server says whether
            // it fits the current mode.
            if (_serverAgentsSeparate & hosts_server)
            {
                // The group table in the dialog should contain the group with the server hosts
                data.Add(new GroupModel { Id = -100, Name = "Серверные агенты" });
            }
            Refresh();
        }
        protected override void OnInitialized()
        {
            regim ??= GroupDialogRegim.Neutral;
            _serverAgentsSeparate = session.area?.ConsoleSettings?.GetBoolParameter("server_agents_separate") ?? false;
            base.OnInitialized();
        }

        private void SelectGroup(GroupModel group)
        {
            Refresh();
            MudDialog.Close(DialogResult.Ok(group));
        }
        /// <summary>
        /// Select checked groups to delete from
        /// </summary>
        private void SelectGroups()
        {
            // With nothing checked the dialog stays open. The result is the selected set, while
            // SelectGroup returns a single GroupModel, so callers must expect the type for their
            // mode.
            if (selected.Count() > 0)
            {
                Refresh();
                MudDialog.Close(DialogResult.Ok(selected));
            }
        }

        private async void ToNewGroup()
        {
            DialogParameters parameters = new DialogParameters();
            parameters.Add("newGroup", true);
            DialogOptions options = new DialogOptions()
            {
                CloseButton = true,
                MaxWidth = MaxWidth.ExtraSmall
            };
            var dialog = await DialogService.ShowAsync<GroupDialog>("Новая группа", parameters, options);
            var result = await dialog.Result;

            if (result != null && !result.Canceled)
            {
                if (result.Data is GroupModel group)
                {
                    // Item1 is the created group, or null on failure, in which case Item2 holds
                    // the error text.
                    var opResult = session.area.groupList.Add(group, false);
                    await RefreshAsync();
                    if (opResult.Item1 != null)
                    {
                        // A created group closes this dialog as if it had been picked.
                        MudDialog.Close(DialogResult.Ok(opResult.Item1));
                    }
                    else
                    {
                        Snackbar.Add("Ошибка при выполнении операции: " + opResult.Item2, Severity.Error);
                    }
                }
            }
        }
        private void Cancel()
        {
            Refresh();
            MudDialog.Cancel();
        }

        private string RowStyleFunc(GroupModel group, int index)
        {
            if (selected.Contains(group)) return "background-color:#90CAF9";
            else return "background-color:white";
        }
    }
}
