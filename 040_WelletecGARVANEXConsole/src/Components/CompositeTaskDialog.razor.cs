/*
 * Shows a composite task's progress per host as a table inside a MudBlazor dialog. On
 * initialization it takes the task id (from TaskInfo when one is passed) and opens a database
 * connection. It then loads the composite task and, if the head step carries task info, loads the
 * sweep rows for the head step's task id. The render tree is built by hand: BuildRenderTree wraps
 * a MudDialog around a content fragment and an actions fragment. The content is a table with one
 * header column per composite step and, in each row, a host button, a platform/state icon and one
 * cell per sweep step. Step cells open TaskResultDialog, the platform icon opens HostBusyDialog
 * for busy hosts, and OK closes the dialog.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.PGSQL;

namespace Welletec.GARVANEX.Console.Components
{
    /// <summary>
    /// Inherits session, Snackbar and Refresh from ComponentPlus, and uses them during loading and
    /// after user actions.
    /// </summary>
    public class CompositeTaskDialog : ComponentPlus, IDisposable
    {
        /// <summary>
        /// Cascaded by the MudBlazor dialog host; Cancel and Submit close the dialog through it.
        /// </summary>
        [CascadingParameter]
        IMudDialogInstance MudDialog { get; set; }

        /// <summary>
        /// Starts at 20, the first entry in the pager's PageSizeOptions, and is updated by the
        /// table's RowsPerPageChanged callback.
        /// </summary>
        private int rowsPerPage { get; set; } = 20;
        /// <summary>
        /// MudTablePager fills the placeholders, e.g. "21-40 из 95" on the second page of 95 rows
        /// at 20 per page.
        /// </summary>
        private string infoFormat = "{first_item}-{last_item} из {all_items}";
        int head = 0;
        /// <summary>
        /// Starts empty, so the table shows no rows when the connection fails or the head step has
        /// no task info.
        /// </summary>
        private List<CompositeSweep> Sweeps = new List<CompositeSweep>();
        /// <summary>
        /// Stays null until loading succeeds; RenderTable renders nothing while it is null, which
        /// keeps RenderHeader and RenderStepDot from dereferencing it.
        /// </summary>
        private CompositeTask CompositeTask { get; set; }  = null;
        /// <summary>
        /// Step number that gets the marker icon under its header dot; see IsCurrentStep.
        /// </summary>
        [Parameter] public int CurrentStepNum { get; set; } = 0;
        /// <summary>
        /// When set, its TaskID replaces the TaskId parameter during initialization.
        /// </summary>
        [Parameter] public TaskInfo TaskInfo { get; set; } = null;
        [Parameter] public int HostId { get; set; } = 0;
        [Parameter] public int TaskId { get; set; } = 0;
        [Inject]
        IDialogService DialogService { get; set; } = null;
        [Inject]
        NavigationManager navigation { get; set; } = null;

        /// <summary>
        /// Raw SVG path markup passed as the Icon of the current-step marker in RenderStepDot.
        /// </summary>
        private const string CurrentStepMarkerIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M8.71 12.29L11.3 9.7c.39-.39 1.02-.39 1.41 0l2.59 2.59c.63.63.18 1.71-.71 1.71H9.41c-.89 0-1.33-1.08-.7-1.71z\"/>";

        protected override async Task OnInitializedAsync()
        {
            // TaskInfo takes precedence, so a TaskId passed alongside it is overwritten.
            if (TaskInfo != null)
                TaskId = TaskInfo.TaskID;

            // The connection is disposed when the using block ends, so the sweep query that needs
            // it has to run inside the block.
            using (ConnectionResult con = await session.pgEngine.GetConnectionAsync(
                "CompositeTaskDialog", null, 30, ""))
            {
                if (!con.IsSuccess)
                {
                    // Only a snackbar is shown; CompositeTask stays null and the dialog body
                    // renders empty.
                    Snackbar.Add("Не удалось получить подключение к БД", Severity.Error);
                }
                else
                {
                    // This lookup is not given the open connection; only the sweep query below
                    // uses it.
                    CompositeTask = CompositeInfo.GetCompositeTask(TaskId);
                    if (CompositeTask != null)
                    {
                        CompositeTaskStep headStep = CompositeTask.Head;
                        // Both the head step and its TaskInfo must exist; otherwise Sweeps stays
                        // empty while the step header columns still render.
                        if (null != headStep && null != headStep.TaskInfo)
                        {
                            // GetFromDB is called on the head step before its TaskId is read for
                            // the sweep query.
                            headStep.GetFromDB();
                            // Rows are keyed to the head step's task id and fetched over the
                            // connection opened above.
                            Sweeps = new HostGetter(session.pgEngine).GetCompositeSweep(headStep.TaskId, con);
                        }
                    }
                    // Reached only when the connection succeeded, whether or not a composite task
                    // was found.
                    Refresh();
                }
            }
        }
        /// <summary>
        /// Adds nothing of its own and only forwards to the base Dispose.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Requires a loaded composite task; e.g. with CurrentStepNum 2, only the step whose
        /// StepNum is 2 gets the marker.
        /// </summary>
        bool IsCurrentStep(CompositeTaskStep step)
        {
            return CompositeTask != null && CurrentStepNum == step.StepNum;
        }

        /// <summary>
        /// Looks up the sweep's entry for the given step number and opens TaskResultDialog for it.
        /// The host id, that step's task id and a short label go in as parameters. For command type
        /// name "X" on host "srv1" the label is "X_srv1". Entries with StepNum of 0 or less, and
        /// canceled entries, open nothing and return a completed task.
        /// </summary>
        Task OpenTaskResult(CompositeSweep sweep, int stepNum)
        {
            var step = sweep.Data.Find(d => d.StepNum == stepNum);
            if (step.StepNum > 0)
            {
                // A canceled step has no result to show, so the click is ignored.
                if (step.TaskState == (int)TaskCommandState.Canceled)
                    return Task.CompletedTask;

                string shortInfo = EnumUtil.GetCommandTypeName(step.Command);
                shortInfo = $"{shortInfo}_{sweep.HostName}";
                var parameters = new DialogParameters
                {
                    { "hostID", sweep.HostId },
                    { "taskID", step.TaskId },
                    { "shortInfo", shortInfo }
                };
                var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Large };
                // Returns the ShowAsync task so the async click handler awaits the dialog being
                // shown.
                return DialogService.ShowAsync<TaskResultDialog>("Результат выполнения", parameters, options);
            }else
                return Task.CompletedTask;
        }
        /// <summary>
        /// Clicking a host name ends here and only calls Refresh, passing this method's name.
        /// </summary>
        void OpenHostInfo(int HostId)
        {
            Refresh("OpenHostInfo");
        }
        /// <summary>
        /// Only hosts flagged Busy open HostBusyDialog, which receives the host id. The call awaits
        /// the dialog's Result, so the handler finishes when that dialog closes.
        /// </summary>
        async Task ShowBusy(CompositeSweep sweep)
        {
            if(sweep.Busy)
            {
                var parameters = new DialogParameters { { "HostId", sweep.HostId } };
                var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Large };
                DialogResult result = await DialogService.Show<HostBusyDialog>("Текущие задачи", parameters, options).Result;
            }
        }

        void Cancel()
        {
            // Refresh runs before the dialog is canceled through the cascaded instance.
            Refresh();
            MudDialog.Cancel();
        }
        /// <summary>
        /// Bound to the OK button; closes the dialog without a result value.
        /// </summary>
        void Submit() => MudDialog.Close();
        /// <summary>
        /// Wired to the step dot buttons, which are rendered with Disabled set to true.
        /// </summary>
        void OnStepClick(CompositeTaskStep step)
        {
            Refresh();
        }

        /// <summary>
        /// Sequence numbers are fixed literals and unique across all fragments of this component.
        /// DialogActions uses 116, just after the last number used by the content fragments (115 in
        /// RenderPager). Blazor's diffing relies on these numbers staying stable between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Keeps button labels on one line and centers the content of columns marked
            // clm-row-small.
            builder.AddMarkupContent(0, "<style>\n    .mud-button-label {\n        white-space: nowrap;\n    }\n\n    .clm-row-small{\n    justify-items: center;\n    }\n</style>\n\n");
            builder.OpenComponent<MudBlazor.MudDialog>(1);
            builder.AddAttribute(2, "DialogContent", (RenderFragment)RenderDialogContent);
            builder.AddAttribute(116, "DialogActions", (RenderFragment)RenderDialogActions);
            builder.CloseComponent();
        }

        /// <summary>
        /// Outer full-width MudItem holding an xs=12 MudItem whose only child is the table.
        /// </summary>
        void RenderDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(3);
            builder.AddComponentParameter(4, "Style", "width:100%");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(inner =>
            {
                inner.OpenComponent<MudItem>(6);
                inner.AddComponentParameter(7, "xs", 12);
                inner.AddComponentParameter(8, "Class", "pb-2");
                inner.AddAttribute(9, "ChildContent", (RenderFragment)RenderTable);
                inner.CloseComponent();
            }));
            builder.CloseComponent();
        }

        void RenderTable(RenderTreeBuilder builder)
        {
            // Without a loaded composite task there are no step columns to build, so nothing is
            // rendered.
            if (CompositeTask == null)
                return;

            builder.OpenComponent<MudTable<CompositeSweep>>(10);
            builder.AddComponentParameter(11, "Items", (IEnumerable<CompositeSweep>)Sweeps);
            builder.AddComponentParameter(12, "RowsPerPage", rowsPerPage);
            // Writes the chosen page size back to rowsPerPage before refreshing, so the next
            // render passes the new value instead of the old one.
            builder.AddComponentParameter(13, "RowsPerPageChanged", EventCallback.Factory.Create<int>(this, e =>
            {
                rowsPerPage = e;
                Refresh();
            }));
            builder.AddComponentParameter(14, "Dense", true);
            builder.AddComponentParameter(15, "Hover", true);
            builder.AddComponentParameter(16, "Bordered", true);
            builder.AddComponentParameter(17, "Striped", false);
            builder.AddComponentParameter(18, "FixedHeader", true);
            builder.AddComponentParameter(19, "FixedFooter", true);
            // The table height is tied to the viewport, and the fixed header and footer stay in
            // view while rows scroll.
            builder.AddComponentParameter(20, "Height", "calc(50vh + 0.75rem)");
            builder.AddComponentParameter(21, "Style", "width:100%;min-width: 380px;");
            builder.AddComponentParameter(22, "Elevation", 0);
            // Breakpoint.None keeps the regular table layout at every screen width.
            builder.AddComponentParameter(23, "Breakpoint", Breakpoint.None);
            builder.AddAttribute(24, "HeaderContent", (RenderFragment)RenderHeader);
            builder.AddAttribute(70, "RowTemplate", (RenderFragment<CompositeSweep>)RenderRow);
            builder.AddAttribute(110, "PagerContent", (RenderFragment)RenderPager);
            builder.CloseComponent();
        }

        /// <summary>
        /// Two fixed columns come first, then one column per entry in CompositeTask.Steps in list
        /// order. Rows order their step cells by StepNum. Header and cells line up only when Steps
        /// is in StepNum order and every sweep holds one entry per step.
        /// </summary>
        void RenderHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTh>(25);
            builder.AddComponentParameter(26, "Class", "clm-row-small");
            builder.AddAttribute(27, "ChildContent", (RenderFragment)(inner => inner.AddMarkupContent(28, " Имя компьютера ")));
            builder.CloseComponent();
            builder.AddMarkupContent(29, "\n                                ");
            builder.OpenComponent<MudTh>(30);
            builder.AddComponentParameter(31, "Class", "clm-row-small");
            builder.AddAttribute(32, "ChildContent", (RenderFragment)(inner => inner.AddMarkupContent(33, " Статус ")));
            builder.CloseComponent();

            foreach (CompositeTaskStep step in CompositeTask.Steps)
            {
                // Reusing the same sequence numbers on each loop pass is valid in Blazor, because
                // each pass emits the same structure.
                builder.OpenComponent<MudTh>(34);
                builder.AddComponentParameter(35, "Class", "clm-row-small");
                builder.AddAttribute(36, "ChildContent", (RenderFragment)(inner =>
                {
                    inner.OpenComponent<MudTimelineItem>(37);
                    inner.AddComponentParameter(38, "Style", "width:32px;height:32px;display:grid;align-content:center; transition-delay:5s;background-color:#fff");
                    inner.AddComponentParameter(39, "Variant", Variant.Filled);
                    inner.AddComponentParameter(40, "TimelineAlign", TimelineAlign.Start);
                    // A fresh fragment is built for each step so that the dot captures that step.
                    inner.AddAttribute(41, "ItemDot", RenderStepDot(step));
                    inner.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Builds a step's header dot. Before the composite task has started, the dot is a plain
        /// button labelled with the step number. After that, its background, icon and icon color
        /// come from the TaskInfoExtension helpers for the step. In both cases a marker icon is
        /// added after the button if this is the current step.
        /// </summary>
        RenderFragment RenderStepDot(CompositeTaskStep step) => builder =>
        {
            // This state check uses the status of the whole composite task, not of the individual
            // step.
            if (TaskRunStateExtension.NoStarted(CompositeTask.CompositeStatus))
            {
                builder.OpenComponent<MudIconButton>(42);
                builder.AddComponentParameter(43, "Color", Color.Default);
                builder.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnStepClick(step)));
                builder.AddComponentParameter(45, "Variant", Variant.Filled);
                builder.AddComponentParameter(46, "Style", "width:100%; height:100%;border-radius:50%;");
                builder.AddComponentParameter(47, "Size", Size.Medium);
                builder.AddComponentParameter(48, "DropShadow", false);
                builder.AddComponentParameter(49, "Disabled", true);
                builder.AddAttribute(50, "ChildContent", (RenderFragment)(inner =>
                {
                    inner.OpenComponent<MudText>(51);
                    inner.AddComponentParameter(52, "Class", "dot_text");
                    inner.AddAttribute(53, "ChildContent", (RenderFragment)(text => text.AddContent(54, step.StepNum.ToString())));
                    inner.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MudIconButton>(55);
                builder.AddComponentParameter(56, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnStepClick(step)));
                builder.AddComponentParameter(57, "Style", "width:100%;height:100%;border-radius:50%;background-color:" + TaskInfoExtension.GetCompositeStepColor(step));
                builder.AddComponentParameter(58, "Variant", Variant.Filled);
                builder.AddComponentParameter(59, "Size", Size.Medium);
                builder.AddComponentParameter(60, "Disabled", true);
                builder.AddAttribute(61, "ChildContent", (RenderFragment)(inner =>
                {
                    inner.OpenComponent<MudIcon>(62);
                    inner.AddComponentParameter(63, "Icon", TaskInfoExtension.GetCompositeStepIcon(step));
                    inner.AddComponentParameter(64, "Size", Size.Large);
                    inner.AddComponentParameter(65, "Style", "width:100%;height:100%;color:" + TaskInfoExtension.GetCompositeStepIconColor(step));
                    inner.CloseComponent();
                }));
                builder.CloseComponent();
            }

            if (IsCurrentStep(step))
            {
                builder.OpenComponent<MudIcon>(66);
                builder.AddComponentParameter(67, "Icon", CurrentStepMarkerIcon);
                builder.AddComponentParameter(68, "Size", Size.Large);
                // Absolute positioning with a top margin places the marker just below the dot
                // without shifting the column layout.
                builder.AddComponentParameter(69, "Style", "position: absolute; margin-top: 2.5rem;fill:gray;");
                builder.CloseComponent();
            }
        };

        /// <summary>
        /// Builds one table row per sweep. It holds the host name button, a platform icon colored
        /// by the sweep's state, and then one result cell per step.
        /// </summary>
        RenderFragment RenderRow(CompositeSweep sweep) => builder =>
        {
            builder.OpenComponent<MudTd>(71);
            builder.AddAttribute(72, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudButton>(73);
                cell.AddComponentParameter(74, "Variant", Variant.Text);
                cell.AddComponentParameter(75, "Size", Size.Small);
                cell.AddComponentParameter(76, "Style", "width: 100%; height: 1.875rem; text-transform:none;");
                cell.AddComponentParameter(77, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenHostInfo(sweep.HostId)));
                cell.AddAttribute(78, "ChildContent", (RenderFragment)(text => text.AddContent(79, sweep.HostName)));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(80, "\n\n                                ");
            builder.OpenComponent<MudTd>(81);
            builder.AddComponentParameter(82, "Class", "clm-row-small");
            builder.AddComponentParameter(83, "Style", "width:1.25rem;");
            builder.AddAttribute(84, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudItem>(85);
                cell.AddComponentParameter(86, "Style", "max-height:40px;display:flex; justify-content:center;");
                cell.AddComponentParameter(87, "Class", "align-self-start pt-1");
                cell.AddAttribute(88, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudStack>(89);
                    item.AddComponentParameter(90, "Row", true);
                    item.AddComponentParameter(91, "Class", "justify-content-center");
                    item.AddAttribute(92, "ChildContent", (RenderFragment)(stack =>
                    {
                        stack.OpenComponent<MudIconButton>(93);
                        stack.AddComponentParameter(94, "Style", "margin-top: -5px;");
                        // The icon comes from the sweep's platform id and the color from its
                        // state. Clicking it opens the busy-host dialog only when the host is
                        // busy.
                        stack.AddComponentParameter(95, "Icon", ConsoleUtils.GetPlatformIcon(sweep.PlatformID));
                        stack.AddComponentParameter(96, "Color", sweep.GetStateColor());
                        stack.AddComponentParameter(97, "Size", Size.Small);
                        stack.AddComponentParameter(98, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowBusy(sweep)));
                        stack.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                cell.CloseComponent();
            }));
            builder.CloseComponent();

            // Sorting by StepNum matches the step columns in the header, provided Steps is in the
            // same order.
            foreach (var sweepStep in sweep.Data.OrderBy(step => step.StepNum))
            {
                builder.OpenComponent<MudTd>(99);
                builder.AddComponentParameter(100, "Class", "clm-row-small");
                builder.AddComponentParameter(101, "Style", "width:1.25rem;");
                builder.AddAttribute(102, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudButton>(103);
                    cell.AddComponentParameter(104, "Variant", Variant.Text);
                    // Cells whose task state value is 4 are drawn in the error color; every other
                    // state uses the default color.
                    cell.AddComponentParameter(105, "Color", sweepStep.TaskState == 4 ? Color.Error : Color.Default);
                    cell.AddComponentParameter(106, "Style", "text-transform:none");
                    // The click passes only the step number, so OpenTaskResult looks the entry up
                    // again with Find and uses the first entry with that number.
                    cell.AddComponentParameter(107, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async e => await OpenTaskResult(sweep, sweepStep.StepNum)));
                    // The stored integer state is cast to TaskCommandState to get its short text
                    // label.
                    cell.AddAttribute(108, "ChildContent", (RenderFragment)(text => text.AddContent(109, TaskCommandStateExtension.Short((TaskCommandState)sweepStep.TaskState))));
                    cell.CloseComponent();
                }));
                builder.CloseComponent();
            }
        };

        void RenderPager(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTablePager>(111);
            // The 20 here equals the initial rowsPerPage, so the pager opens on a listed option.
            builder.AddComponentParameter(112, "PageSizeOptions", new int[] { 20, 30, 40, 50, 60 });
            builder.AddComponentParameter(113, "RowsPerPageString", "Строк");
            builder.AddComponentParameter(114, "Class", "pr-3 pager");
            builder.AddComponentParameter(115, "InfoFormat", infoFormat);
            builder.CloseComponent();
        }

        /// <summary>
        /// Two nested centered row stacks hold a single OK button, which calls Submit.
        /// </summary>
        void RenderDialogActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(117);
            builder.AddComponentParameter(118, "Row", true);
            builder.AddComponentParameter(119, "Class", "pb-3 justify-content-center w-100");
            builder.AddAttribute(120, "ChildContent", (RenderFragment)(outer =>
            {
                outer.OpenComponent<MudStack>(121);
                outer.AddComponentParameter(122, "Row", true);
                outer.AddComponentParameter(123, "Class", "pb-3 justify-content-center w-100");
                outer.AddAttribute(124, "ChildContent", (RenderFragment)(inner =>
                {
                    inner.OpenComponent<MudButton>(125);
                    inner.AddComponentParameter(126, "Variant", Variant.Filled);
                    inner.AddComponentParameter(127, "Color", Color.Info);
                    inner.AddComponentParameter(128, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                    inner.AddComponentParameter(129, "DropShadow", true);
                    inner.AddAttribute(130, "ChildContent", (RenderFragment)(text => text.AddContent(131, "OK")));
                    inner.CloseComponent();
                }));
                outer.CloseComponent();
            }));
            builder.CloseComponent();
        }

    }
}
