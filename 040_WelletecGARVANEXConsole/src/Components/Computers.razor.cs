/*
 * Renders the computers-and-groups console page, with or without a trailing route segment. The
 * page has a title, style overrides for MudBlazor tree and table classes, a breadcrumb row that is
 * hidden in task mode, and a row of three panes: the group tree, the host list, and a right pane.
 * The right pane shows either the host filter or the current host's details, depending on the
 * manager's filter mode. The page passes itself as a cascading value to these panes. On
 * initialization it subscribes to change and reload events on the host list, the group list and
 * the manager in the shared session area, and each event triggers a re-render. Dispose removes
 * those subscriptions, and after the first render a JavaScript module is loaded to register
 * browser-side handlers.
 */
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    /// <summary>
    /// The second route binds the trailing URL segment to param. OnInitializedAsync treats the
    /// value "filter" as a request for filter mode, and the value is also passed unchanged to the
    /// Hosts pane.
    /// </summary>
    [Route("/console/computers")]
    [Route("/console/computers/{param}")]
    public class Computers:ComponentPlus,IDisposable
    {
        [Parameter] public string param {  get; set; }
        /// <summary>
        /// Forwarded unchanged to both the Groups and Hosts panes.
        /// </summary>
        [Parameter] public TaskModel job { get; set; }
        [Inject] private JavaScriptService JsService { get; set; } = null!;
        /// <summary>
        /// Home crumb followed by a disabled label for the current page. It is rendered only when
        /// the manager is not in task mode.
        /// </summary>
        private List<BreadcrumbItem> _items =
        [
            new("", href: "#", icon: "i-xl i-home-2"),
            new("Компьютеры и группы", href: null, disabled: true)
        ];
        public bool Selected = false;
        /// <summary>
        /// Static, so one value is shared by every instance of this component in the process.
        /// </summary>
        public static int Counter { get; set; } = 0;
        public int ControlValue { get; set; } = 100;
        public MudTheme Theme = new();
        private bool dense = false;
        private bool hover = true;
        private bool striped = false;
        private bool bordered = false;
        private bool fixed_header = true;

        /// <summary>
        /// The render tree is built by hand. Sequence numbers are fixed literals so that Blazor's
        /// diff can match frames between renders, including renders where the breadcrumb block
        /// (sequences 10 to 22) is skipped.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            {
                title.AddMarkupContent(2, "ЦОК - Компьютеры и группы");
            }));
            builder.CloseComponent();
            // Global style overrides: tree items may overflow, dense tree rows are 27px, tooltip
            // roots use flow display, dense table cells get tighter padding, and table header
            // cells get a 1rem line height.
            builder.AddMarkupContent(3, "<style>\r\n    .mud-treeview {\r\n    overflow: visible;\r\n    }\r\n\r\n    .mud-treeview-dense .mud-treeview-item {\r\n    min-height: 27px;\r\n    }\r\n\r\n    .mud-tooltip-root {\r\n    display: flow;\r\n    }\r\n\r\n    .mud-table-dense * .mud-table-row .mud-table-cell {\r\n    padding: 3px 3px 3px 3px;\r\n    padding-inline-start: 12px;\r\n    padding-inline-end: 7px;\r\n    }\r\n\r\n    .mud-table-root .mud-table-head .mud-table-cell {\r\n    line-height: 1rem !important;\r\n    }\r\n</style>\r\n\r\n");
            builder.OpenComponent<MudContainer>(4);
            builder.AddComponentParameter(5, "Class", "px-0");
            builder.AddComponentParameter(6, "MaxWidth", MaxWidth.False);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudGrid>(8);
                container.AddAttribute(9, "ChildContent", (RenderFragment)(grid =>
                {
                    // Task mode drops only the breadcrumb row; the pane row below is rendered in
                    // both modes.
                    if (!session.area.manager.TaskMode)
                    {
                        grid.OpenComponent<MudItem>(10);
                        grid.AddComponentParameter(11, "xs", 12);
                        grid.AddComponentParameter(12, "Class", "align-self-start");
                        grid.AddAttribute(13, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudStack>(14);
                            item.AddComponentParameter(15, "Row", true);
                            item.AddAttribute(16, "ChildContent", (RenderFragment)(stack =>
                            {
                                stack.OpenComponent<MudItem>(17);
                                stack.AddComponentParameter(18, "xs", 12);
                                stack.AddAttribute(19, "ChildContent", (RenderFragment)(crumbs =>
                                {
                                    crumbs.OpenComponent<MudBreadcrumbs>(20);
                                    crumbs.AddComponentParameter(21, "Class", "py-0");
                                    crumbs.AddComponentParameter(22, "Items", (IReadOnlyList<BreadcrumbItem>)_items);
                                    crumbs.CloseComponent();
                                }));
                                stack.CloseComponent();
                            }));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }
                    grid.OpenComponent<MudItem>(23);
                    grid.AddComponentParameter(24, "xs", 12);
                    grid.AddComponentParameter(25, "Class", "align-self-start");
                    grid.AddAttribute(26, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudStack>(27);
                        item.AddComponentParameter(28, "Row", true);
                        item.AddAttribute(29, "ChildContent", (RenderFragment)(stack =>
                        {
                            stack.OpenComponent<MudItem>(30);
                            // The group pane has a fixed 407px width, while the host list pane
                            // below is 30.625rem wide.
                            stack.AddComponentParameter(31, "Style", "width:407px");
                            stack.AddAttribute(32, "ChildContent", (RenderFragment)(groupsItem =>
                            {
                                groupsItem.OpenComponent<MudPaper>(33);
                                groupsItem.AddComponentParameter(34, "Class", "mud-width-full align-center justify-center");
                                groupsItem.AddComponentParameter(35, "Elevation", 25);
                                groupsItem.AddAttribute(36, "ChildContent", (RenderFragment)(paper =>
                                {
                                    // Cascading this instance lets Groups and its descendants
                                    // receive the page as a cascading parameter of type Computers.
                                    paper.OpenComponent<CascadingValue<Computers>>(37);
                                    paper.AddComponentParameter(38, "Value", this);
                                    paper.AddComponentParameter(39, "ChildContent", (RenderFragment)(cascade =>
                                    {
                                        cascade.OpenComponent<Groups>(40);
                                        cascade.AddComponentParameter(41, "job", job);
                                        cascade.CloseComponent();
                                    }));
                                    paper.CloseComponent();
                                }));
                                groupsItem.CloseComponent();
                            }));
                            stack.CloseComponent();
                            // A second cascade wraps both the host list and the right pane, so
                            // Hosts, HostFilter and HostInfo can also reach this page.
                            stack.OpenComponent<CascadingValue<Computers>>(42);
                            stack.AddComponentParameter(43, "Value", this);
                            stack.AddComponentParameter(44, "ChildContent", (RenderFragment)(cascade =>
                            {
                                cascade.OpenComponent<MudItem>(45);
                                cascade.AddAttribute(46, "ChildContent", (RenderFragment)(hostsItem =>
                                {
                                    hostsItem.OpenComponent<MudPaper>(47);
                                    hostsItem.AddComponentParameter(48, "Height", "100%");
                                    hostsItem.AddComponentParameter(49, "Width", "30.625rem");
                                    hostsItem.AddComponentParameter(50, "Elevation", 25);
                                    hostsItem.AddComponentParameter(51, "Style", "overflow:hidden;");
                                    hostsItem.AddAttribute(52, "ChildContent", (RenderFragment)(paper =>
                                    {
                                        paper.OpenComponent<Hosts>(53);
                                        paper.AddComponentParameter(54, "job", job);
                                        paper.AddComponentParameter(55, "param", param);
                                        paper.CloseComponent();
                                    }));
                                    hostsItem.CloseComponent();
                                }));
                                cascade.CloseComponent();
                                cascade.OpenComponent<MudPaper>(56);
                                cascade.AddComponentParameter(57, "Height", "100%");
                                cascade.AddComponentParameter(58, "Width", "100%");
                                // The right pane fills the remaining width but never shrinks below
                                // 57.875rem.
                                cascade.AddComponentParameter(59, "MinWidth", "57.875rem");
                                cascade.AddComponentParameter(60, "Elevation", 25);
                                cascade.AddComponentParameter(61, "Style", "overflow:hidden;");
                                cascade.AddAttribute(62, "ChildContent", (RenderFragment)(paper =>
                                {
                                    // FilterMode is read on every render. FilterModeNotify
                                    // triggers RefreshRequired, so a change of mode re-runs this
                                    // branch and swaps HostFilter for HostInfo or back.
                                    if (session.area.manager.FilterMode)
                                    {
                                        paper.OpenComponent<HostFilter>(63);
                                        paper.CloseComponent();
                                    }
                                    else
                                    {
                                        paper.OpenComponent<HostInfo>(64);
                                        // CurrentHost is read at render time; OnCurrentHostChanged
                                        // re-renders the page, so this value follows the
                                        // selection.
                                        paper.AddComponentParameter(65, "host", session.area.CurrentHost);
                                        paper.CloseComponent();
                                    }
                                }));
                                cascade.CloseComponent();
                            }));
                            stack.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Установить рабочий хост. 
        /// </summary>
        public void SetCurrentHost(HostModel host)
        {
            // If any link in the session chain is null, no host is set, but the refresh below
            // still runs.
            session?.area?.hostList?.SetCurrentHost(host);
            //чтобы табы eventlog правильно обновились для другого host (сменить хост через дерево)
            base.Refresh("",false);
        }
        /// <summary>
        /// The check on firstRender makes the module load and the handler registration happen once
        /// per component instance. JS interop is done here because it is not available while the
        /// component is being prerendered.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // регистрация обработчиков событий   
                (bool result, string errorMessage) = await JsService.JsForRazorPage("Computers", "/Components/Computers.razor.js", "addHandlers", session.Username);
                // A failed registration is not thrown; it is shown to the user as an error
                // snackbar that carries the returned message.
                if (!result)
                {
                    Snackbar.Add("Ошибка подключения модуля JS " + errorMessage, Severity.Error);
                }
            }
        }        
        protected override async Task OnInitializedAsync()
        {
            // Subscriptions are made only for authorized sessions. Each source is checked on its
            // own, so a missing list is logged while the remaining sources are still subscribed.
            if (session.Authorized)
            {
                if (session?.area?.hostList != null)
                {
                    session.area.hostList.CurrentChangeNotify += OnCurrentHostChanged;
                    session.area.hostList.ReloadNotify += OnReloadHostList;
                }
                else
                   logger?.LogError($"Computers.razor OnInitialized error: session.area.hostList is null {(session?.area is null ? "session.area is null!!!" : "")}");

                if (session?.area?.groupList != null)
                {
                    session.area.groupList.CurrentChangeNotify += OnCurrentGroupChanged;
                    session.area.groupList.ReloadNotify += OnReloadGroupList;
                }
                else
                    logger?.LogError($"Computers.razor OnInitialized error: session.area.groupList is null {(session?.area is null ? "session.area is null!!!" : "")}");

                if (session?.area?.manager != null)
                {
                    session.area.manager.FilterModeNotify += RefreshRequired;
                }
                else
                    logger?.LogError($"Computers.razor OnInitialized error: session.area.manager is null {(session?.area is null ? "session.area is null!!!" : "")}");
            }
            // Only the value "filter" has an effect, and only when searchModel already holds a
            // current filter. Any other value leaves FilterMode as it was.
            if (!string.IsNullOrEmpty(param) && session?.area?.manager != null)
            {
                if (param == "filter" && session?.area?.searchModel?.CurrentFilter != null)
                {
                    session.area.manager.FilterMode = true;
                }
            }
            base.OnInitialized();
        }
        /// <summary>
        /// Handlers are removed only while the session area reports IsRunning. Removing them stops
        /// the long-lived session lists from holding delegates that point to this disposed
        /// component.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (session?.area?.IsRunning ?? false)
            {
                // Any exception raised while unsubscribing is logged through CommonData.LogError
                // and not rethrown, so disposal completes.
                try
                {
                    session.area.hostList.CurrentChangeNotify -= OnCurrentHostChanged;
                    session.area.hostList.ReloadNotify -= OnReloadHostList;
                    session.area.groupList.CurrentChangeNotify -= OnCurrentGroupChanged;
                    session.area.groupList.ReloadNotify -= OnReloadGroupList;
                    session.area.manager.FilterModeNotify -= RefreshRequired;
                }
                catch(Exception ex)
                {
                    CommonData.LogError("Computers.razor Dispose error",ex);
                }
            }
        }
        //выполняется после установки текущего хоста
        private void OnCurrentHostChanged(object sender, EventArgs eArgs)
        {
            Refresh();
        }
        //выполняется после установки текущей группы
        private void OnCurrentGroupChanged(object sender, EventArgs eArgs)
        {
            Refresh();
        }
        private void OnReloadGroupList(object sender, EventArgs eArgs)
        {
            Refresh();
        }
        private void OnReloadHostList(object sender, EventArgs eArgs)
        {
            Refresh();
        }
        /// <summary>
        /// Drawer state: the open flag, the side it opens from, and the CSS width and height chosen
        /// by OpenDrawer.
        /// </summary>
        bool open = false;
        Anchor anchor = new Anchor();
        string width;
        string height;

        /// <summary>
        /// Sets the drawer size from the anchor. For example, End gives a full-height drawer 400px
        /// wide and Bottom gives a full-width drawer 350px tall. Any anchor not listed keeps the
        /// previous width and height.
        /// </summary>
        private void OpenDrawer(Anchor anchor)
        {
            open = true;
            this.anchor = anchor;
            switch (anchor)
            {
                case Anchor.Start:
                    width = "300px";
                    height = "100%";
                    break;
                case Anchor.End:
                    width = "400px";
                    height = "100%";
                    break;
                case Anchor.Top:
                    width = "100%";
                    height = "200px";
                    break;
                case Anchor.Bottom:
                    width = "100%";
                    height = "350px";
                    break;
            }
        }

    }
}
