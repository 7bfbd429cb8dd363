/*
 * Renders a task filter panel and keeps a working copy of the task manager's shared filter, which
 * the user edits before applying it. On initialization the component clones
 * session.area.taskManager.taskFilter into filterBuf. It also subscribes to four task manager
 * notifications that copy the mine-only, autotasks-only, delayed-only and archive flags into that
 * copy. The render methods build the MudBlazor tree by hand: an apply button, a row with an OS
 * select and product and host text fields, and a row of three checkbox tables for command type,
 * author and command state. Each edit writes into filterBuf and calls Refresh, and ApplyFilter
 * hands filterBuf to the shared filter. Dispose detaches the four handlers when the area is still
 * running.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    public class TaskFilter : ComponentPlus, IDisposable
    {
        [Inject]
        private IDialogService DialogService { get; set; } = null!;

        [Inject]
        private NavigationManager navigation { get; set; } = null!;

        /// <summary>
        /// Working copy of the shared task filter, set once in OnInitializedAsync. It stays null
        /// when the session has no area or task manager, and then BuildContent renders nothing
        /// inside the paper.
        /// </summary>
        private TaskFilterModel? filterBuf { get; set; }

        /// <summary>
        /// Outer paper at full height with a 750px minimum width; its content comes from
        /// BuildContent, passed as a child fragment.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Style", "height:100%;min-width:750px");
            builder.AddComponentParameter(2, "class", "");
            builder.AddComponentParameter(3, "Elevation", 25);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildContent);
            builder.CloseComponent();
        }

        private void BuildContent(RenderTreeBuilder builder)
        {
            // Without a working copy there is nothing to bind, so the panel stays empty. The child
            // builders below dereference filterBuf and are reached only through the components
            // created after this check.
            if (filterBuf == null) return;
            // Three stacked grid items: the apply button, the row of OS, product and host fields,
            // then the row of three selection tables. Sequence numbers 0 to 10 are unique within
            // this fragment, as Blazor's diffing requires.
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "Class", "pb-3 pt-4 ml-4");
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildApplyButton);
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(3);
            builder.AddComponentParameter(4, "xs", 12);
            builder.AddComponentParameter(5, "Class", "px-4 d-flex flex-row gap-2");
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)BuildFieldRow);
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(7);
            builder.AddComponentParameter(8, "xs", 12);
            builder.AddComponentParameter(9, "Class", "pa-4 d-flex flex-row gap-2");
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)BuildTableRow);
            builder.CloseComponent();
        }

        private void BuildApplyButton(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudFab>(0);
            builder.AddComponentParameter(1, "Label", "Применить");
            builder.AddComponentParameter(2, "DropShadow", false);
            builder.AddComponentParameter(3, "Size", Size.Small);
            builder.AddComponentParameter(4, "Color", Color.Info);
            builder.AddComponentParameter(5, "Style", "text-transform:none;");
            builder.AddComponentParameter(6, "StartIcon", "i-xs i-filter-search");
            // The button stays disabled until FilterEnabled reports that the working copy has
            // something set or has been marked updated.
            builder.AddComponentParameter(7, "Disabled", !FilterEnabled());
            // A click runs ApplyFilter, which passes the working copy to the shared filter.
            builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ApplyFilter));
            builder.CloseComponent();
        }

        private void BuildFieldRow(RenderTreeBuilder builder)
        {
            // Each cell gets its own region sequence (0, 1, 2), so the component sequences inside
            // BuildCell and Paper can restart at 0 without clashing.
            BuildCell(builder, 0, Paper(BuildOSSelect));
            BuildCell(builder, 1, Paper(BuildProductField));
            BuildCell(builder, 2, Paper(BuildHostField));
        }

        private void BuildTableRow(RenderTreeBuilder builder)
        {
            // Each table is bound to a list read from filterBuf at render time, so a checkbox edit
            // changes the items reached through the working copy. Each call also passes its own
            // header and width for the text column.
            BuildCell(builder, 0, b => BuildSelectTable(b, filterBuf.CommandTypeFilter, "Команда", "500px"));
            BuildCell(builder, 1, b => BuildSelectTable(b, filterBuf.UserFilter, "Автор", "340px"));
            BuildCell(builder, 2, b => BuildSelectTable(b, filterBuf.CommandStateFilter, "Статус выполнения", "340px"));
        }

        /// <summary>
        /// Wraps content in an xl=4 grid item, a third of a 12-column row, inside its own region.
        /// The caller's sequence only has to be distinct among sibling cells.
        /// </summary>
        private static void BuildCell(RenderTreeBuilder builder, int sequence, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xl", 4);
            builder.AddComponentParameter(2, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Returns a fragment that places content in a flat paper with no padding, centered on both
        /// axes and filling the cell width.
        /// </summary>
        private static RenderFragment Paper(RenderFragment content) => builder =>
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Class", "d-flex align-center justify-center mud-width-full pa-0");
            builder.AddComponentParameter(2, "Elevation", 0);
            builder.AddComponentParameter(3, "ChildContent", content);
            builder.CloseComponent();
        };

        /// <summary>
        /// Text shows the selected OS name, or nothing, while Value holds the selected item.
        /// Picking an item and pressing the clear button both go through SelectOS, the latter with
        /// null.
        /// </summary>
        private void BuildOSSelect(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSelect<SelectData<OSType>>>(0);
            builder.AddComponentParameter(1, "Margin", Margin.Dense);
            builder.AddComponentParameter(2, "Dense", true);
            builder.AddComponentParameter(3, "Text", SelectedOSName());
            builder.AddComponentParameter(4, "Value", filterBuf?.SelectedOS);
            builder.AddComponentParameter(5, "Label", "Тип ОС");
            builder.AddComponentParameter(6, "Variant", Variant.Outlined);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<SelectData<OSType>>(this, SelectOS));
            builder.AddComponentParameter(8, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectOS(null)));
            builder.AddComponentParameter(9, "Style", "line-height:0.9;");
            builder.AddComponentParameter(10, "AnchorOrigin", Origin.BottomCenter);
            builder.AddComponentParameter(11, "Clearable", true);
            builder.AddComponentParameter(12, "ChildContent", (RenderFragment)BuildOSItems);
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds one select item per entry of filterBuf.OSFilter, each with its OS icon and display
        /// text. The foreach variable is fresh on each iteration, so each item's fragment shows its
        /// own entry.
        /// </summary>
        private void BuildOSItems(RenderTreeBuilder builder)
        {
            if (filterBuf != null)
            {
                foreach (SelectData<OSType> os in filterBuf.OSFilter)
                {
                    builder.OpenComponent<MudSelectItem<SelectData<OSType>>>(0);
                    builder.AddComponentParameter(1, "Value", os);
                    builder.AddComponentParameter(2, "Style", "line-height:0.9;");
                    builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b =>
                    {
                        b.OpenComponent<MudIcon>(0);
                        b.AddComponentParameter(1, "Size", Size.Small);
                        b.AddComponentParameter(2, "Icon", os.Data.Icon);
                        b.CloseComponent();
                        b.AddContent(3, os.Display);
                    }));
                    builder.CloseComponent();
                }
            }
        }

        private void BuildProductField(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddComponentParameter(1, "Margin", Margin.Dense);
            builder.AddComponentParameter(2, "Label", "Продукт");
            builder.AddComponentParameter(3, "Variant", Variant.Outlined);
            // Value and ValueChanged form a manual two-way binding. The typed text is stored in
            // filterBuf.ProductName and the panel refreshes, so the apply button's Disabled state
            // is evaluated again.
            builder.AddComponentParameter(4, "Value", filterBuf.ProductName);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, e =>
            {
                filterBuf.ProductName = e;
                Refresh();
            }));
            builder.CloseComponent();
        }

        private void BuildHostField(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddComponentParameter(1, "Margin", Margin.Dense);
            builder.AddComponentParameter(2, "Label", "Компьютер");
            builder.AddComponentParameter(3, "Variant", Variant.Outlined);
            // Same manual binding as the product field, storing into filterBuf.HostName.
            builder.AddComponentParameter(4, "Value", filterBuf.HostName);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, e =>
            {
                filterBuf.HostName = e;
                Refresh();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Generic table of selectable entries: the first column holds a checkbox bound to
        /// IsSelected, and the second shows the entry's Display text under the given header. For
        /// example, the command table passes columnWidth "500px", which gives a 40px checkbox
        /// column and a 500px text column.
        /// </summary>
        private void BuildSelectTable<TData>(RenderTreeBuilder builder, IEnumerable<SelectData<TData>> items, string header, string columnWidth)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(b =>
            {
                b.OpenComponent<MudTable<SelectData<TData>>>(0);
                b.AddComponentParameter(1, "Items", items);
                b.AddComponentParameter(2, "Dense", true);
                b.AddComponentParameter(3, "Hover", true);
                b.AddComponentParameter(4, "Bordered", true);
                b.AddComponentParameter(5, "Striped", false);
                b.AddComponentParameter(6, "FixedHeader", true);
                b.AddComponentParameter(7, "Breakpoint", Breakpoint.None);
                // Height follows the viewport: with an 800px-high window it is 400 + 150 = 550px.
                b.AddComponentParameter(8, "Height", "calc(50vh + 150px)");
                b.AddComponentParameter(9, "Style", "overflow:hidden;");
                b.AddComponentParameter(10, "Elevation", 1);
                b.AddComponentParameter(11, "ColGroup", (RenderFragment)(c =>
                {
                    // The first col is the 40px checkbox column and the second takes the caller's
                    // width. Both are raw markup, so columnWidth is inserted into the style string
                    // exactly as given.
                    c.AddMarkupContent(0, "<col style=\"width: 40px\">\n<col style=\"width: " + columnWidth + "\">");
                }));
                b.AddComponentParameter(12, "HeaderContent", (RenderFragment)(h =>
                {
                    // The first header cell is left empty above the checkbox column; the second
                    // carries the header text.
                    h.OpenComponent<MudTh>(0);
                    h.AddComponentParameter(1, "Class", "clm-row-small");
                    h.CloseComponent();
                    h.OpenComponent<MudTh>(2);
                    h.AddComponentParameter(3, "Class", "clm-row-small");
                    h.AddComponentParameter(4, "ChildContent", (RenderFragment)(t => t.AddContent(0, header)));
                    h.CloseComponent();
                }));
                // RowTemplate receives each entry as context. The checkbox writes straight into
                // context.IsSelected and refreshes, so a tick is recorded on the entry object
                // itself.
                b.AddComponentParameter(13, "RowTemplate", (RenderFragment<SelectData<TData>>)(context => r =>
                {
                    r.OpenComponent<MudTd>(0);
                    r.AddComponentParameter(1, "ChildContent", (RenderFragment)(cell =>
                    {
                        cell.OpenComponent<MudCheckBox<bool>>(0);
                        cell.AddComponentParameter(1, "Dense", true);
                        cell.AddComponentParameter(2, "Value", context.IsSelected);
                        cell.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, e =>
                        {
                            context.IsSelected = e;
                            Refresh();
                        }));
                        cell.CloseComponent();
                    }));
                    r.CloseComponent();
                    r.OpenComponent<MudTd>(2);
                    r.AddComponentParameter(3, "ChildContent", (RenderFragment)(cell =>
                    {
                        cell.OpenComponent<MudText>(0);
                        cell.AddComponentParameter(1, "Typo", Typo.body1);
                        cell.AddComponentParameter(2, "ChildContent", (RenderFragment)(t => t.AddContent(0, context.Display)));
                        cell.CloseComponent();
                    }));
                    r.CloseComponent();
                }));
                b.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Gives the text for the OS select: an empty string when nothing is selected, otherwise
        /// the selected entry's Display.
        /// </summary>
        private string SelectedOSName()
        {
            if (filterBuf.SelectedOS == null) return string.Empty; else return filterBuf.SelectedOS.Display;
        }


        /// <summary>
        /// Takes a clone of the shared filter as the working copy and subscribes to the flag
        /// notifications, so later flag changes on the task manager are reflected in the copy.
        /// Without an area or task manager nothing is set up and filterBuf stays null.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {

            if (session.area != null && session.area.taskManager != null)
            {
                filterBuf = session.area.taskManager.taskFilter.Clone("task filter window");

                session.area.taskManager.MineOnlyNotify += OnMineOnlyChanged;
                session.area.taskManager.AutotaskOnlyNotify += OnAutotaskOnlyChanged;
                session.area.taskManager.DelayedTasksOnlyNotify += OnDelayedTasksOnlyChanged;
                session.area.taskManager.ArchiveNotify += OnArchiveChanged;
            }

            base.OnInitialized();
        }

        /// <summary>
        /// Base disposal runs first. The handlers are then detached only if session.area reports
        /// IsRunning; a null session or area counts as not running.
        /// </summary>
        public override void Dispose()
        {

            base.Dispose();
            if (session?.area?.IsRunning ?? false)
            {
                session.area.taskManager.MineOnlyNotify -= OnMineOnlyChanged;
                session.area.taskManager.AutotaskOnlyNotify -= OnAutotaskOnlyChanged;
                session.area.taskManager.DelayedTasksOnlyNotify -= OnDelayedTasksOnlyChanged;
                session.area.taskManager.ArchiveNotify -= OnArchiveChanged;
            }

        }

        /// <summary>
        /// Refreshes the panel, whatever the sender and arguments are.
        /// </summary>
        private void OnFilterApply(object sender, EventArgs eArgs)
        {
            Refresh();
        }

        /// <summary>
        /// Stores the chosen OS in the working copy; null clears the choice, as the select's clear
        /// button does.
        /// </summary>
        private void SelectOS(SelectData<OSType> os)
        {
            filterBuf.SelectedOS = os;
            Refresh();
        }

        /// <summary>
        /// Passes the working copy to the shared filter's Get, calls Apply, and then sets FilterOn
        /// to false. Without an area or task manager it only refreshes.
        /// </summary>
        private async Task ApplyFilter()
        {
            if (session.area != null && session.area.taskManager != null)
            {
                session.area.taskManager.taskFilter.Get(filterBuf);
                session.area.taskManager.taskFilter.Apply();

                session.area.taskManager.FilterOn = false;
            }

            Refresh();
        }

        /// <summary>
        /// Returns true when the working copy reports IsSet or its Updated flag is true; a null
        /// Updated counts as false.
        /// </summary>
        private bool FilterEnabled()
        {
            return filterBuf.IsSet() || (filterBuf.Updated ?? false);
        }

        /// <summary>
        /// Copies the task manager's mine-only flag into the working copy. It uses only VALUE_SET
        /// events that carry a boxed bool and ignores any other event or payload.
        /// </summary>
        private void OnMineOnlyChanged(object? sender, EventArgs eArgs)
        {
            bool fValue;

            if (eArgs is DataEventArgs evt)
            {
                if (evt.InternalEvent == INTERNAL_EVENT.VALUE_SET)
                {
                    object? oData;

                    oData = evt.EventData;
                    if (oData is bool)
                    {
                        fValue = (bool)oData;

                        filterBuf.MineOnly = fValue;
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as OnMineOnlyChanged, storing into AutotasksOnly.
        /// </summary>
        private void OnAutotaskOnlyChanged(object? sender, EventArgs eArgs)
        {
            bool fValue;

            if (eArgs is DataEventArgs evt)
            {
                if (evt.InternalEvent == INTERNAL_EVENT.VALUE_SET)
                {
                    object? oData;

                    oData = evt.EventData;
                    if (oData is bool)
                    {
                        fValue = (bool)oData;

                        filterBuf.AutotasksOnly = fValue;
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Archive is nullable in the working copy, but the is test is false for a null payload, so
        /// this handler only ever stores true or false.
        /// </summary>
        private void OnArchiveChanged(object? sender, EventArgs eArgs)
        {
            if (eArgs is DataEventArgs evt)
            {
                if (evt.InternalEvent == INTERNAL_EVENT.VALUE_SET)
                {
                    if (evt.EventData is bool?)
                    {
                        filterBuf.Archive = (bool?)evt.EventData;
                        Refresh();
                    }
                }
            }
        }


        /// <summary>
        /// Same pattern as OnMineOnlyChanged, storing into DelayedTasksOnly.
        /// </summary>
        private void OnDelayedTasksOnlyChanged(object? sender, EventArgs eArgs)
        {
            bool fValue;

            if (eArgs is DataEventArgs evt)
            {
                if (evt.InternalEvent == INTERNAL_EVENT.VALUE_SET)
                {
                    object? oData;

                    oData = evt.EventData;
                    if (oData is bool)
                    {
                        fValue = (bool)oData;

                        filterBuf.DelayedTasksOnly = fValue;
                        Refresh();
                    }
                }
            }
        }
    }
}
