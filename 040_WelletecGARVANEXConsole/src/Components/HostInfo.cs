/*
 * Renders the page for one computer: a header with its name and availability, a row of four tabs,
 * and beneath them the child component for the active tab, which receives the host as a cascading
 * value. The host comes either from the page's parameter or, on first initialization, from the
 * session's host list. After that the page follows that list by handling its CurrentChangeNotify
 * event, replacing host and refreshing. Refresh fans out to every tab child whose reference has
 * been captured, so a reload of the page also reloads those tabs, and Dispose detaches the
 * handler.
 */
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    [Route("/console/computers/host")]
    public class HostInfo : ComponentPlus, IDisposable
    {
        /// <summary>
        /// Written as raw markup at the start of each render; it restyles table cells, the tab
        /// strip, the active-tab slider and badge icons for this page.
        /// </summary>
        private const string PageStyle = "<style>\r\n    .mud-table-cell {\r\n    font-size: 0.8rem;\r\n    }\r\n\r\n    .mud-tabs-toolbar {\r\n    position: relative;\r\n    background-color: transparent;\r\n    }\r\n\r\n    .mud-tab-slider {\r\n    background: var(--mud-palette-info);\r\n    }\r\n\r\n    .mud-tab.mud-tab-active {\r\n    color: var(--mud-palette-dark);\r\n    background: transparent;\r\n    }\r\n\r\n    .mud-tab.mud-tab-active:hover {\r\n    background-color: transparent;\r\n    }\r\n\r\n    .mud-badge.mud-badge-bordered.mud-badge-icon .mud-icon-badge {\r\n    margin-left: -4px;\r\n    margin-inline-start: -6px;\r\n    margin-inline-end: unset;\r\n    margin-top: -2px;\r\n    position: absolute;\r\n    }\r\n\r\n    .mud-tab {\r\n    background-color: var(--mud-palette-info-hover);\r\n    }\r\n</style>\r\n\r\n";

        [Parameter]
        public HostModel? host { get; set; }
        /// <summary>
        /// Each of these four fields is set by a reference capture when its tab is rendered and is
        /// not cleared afterwards, which is how Refresh reaches the children.
        /// </summary>
        private HostTasks? hostTasks = null;
        private HostCommonInfo? hostCommonInfo = null;
        private HostEvents? hostEvents;
        private HostControl? hostControl;
        /// <summary>
        /// Active tab index, in the order BuildTabPanels declares the panels: 0 HostCommonInfo, 1
        /// HostTasks, 2 HostEvents, 3 HostControl; BuildSelectedTab renders nothing for any other
        /// value.
        /// </summary>
        private int SelectedIndex { get; set; } 
        private Type contentType = typeof(HostCommonInfo);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, PageStyle);
            builder.OpenComponent<MudItem>(1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(page =>
            {
                page.OpenComponent<MudItem>(3);
                page.AddComponentParameter(4, "Style", "width:fit-content;");
                page.AddAttribute(5, "ChildContent", (RenderFragment)BuildHeader);
                page.CloseComponent();
                page.AddMarkupContent(19, "\r\n    ");
                page.OpenComponent<MudStack>(20);
                page.AddAttribute(21, "ChildContent", (RenderFragment)BuildBody);
                page.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(6);
            builder.AddComponentParameter(7, "Row", true);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<MudText>(9);
                row.AddComponentParameter(10, "Typo", Typo.h6);
                row.AddComponentParameter(11, "Class", "pt-2 ml-4 mb-6");
                row.AddAttribute(12, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(13, "ИНФОРМАЦИЯ О КОМПЬЮТЕРЕ")));
                row.CloseComponent();

                // Copied to a local so the text fragment, which runs later, uses the host that was
                // checked for null here rather than whatever the field holds by then.
                var current = host;
                if (current != null)
                {
                    row.OpenComponent<MudText>(14);
                    row.AddComponentParameter(15, "Typo", Typo.subtitle2);
                    row.AddComponentParameter(16, "Class", "mt-4 ml-10 mb-6");
                    // State -1 counts as unavailable and every other value as available; for
                    // example, a host named PC-01 with state -1 is shown as PC-01 (Недоступен).
                    row.AddAttribute(17, "ChildContent", (RenderFragment)(text =>
                        text.AddContent(18, current.HostFullName + " (" + ((int)current.State == -1 ? "Недоступен" : "Доступен") + ")")));
                    row.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        private void BuildBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(22);
            builder.AddComponentParameter(23, "xs", 12);
            builder.AddComponentParameter(24, "Class", "d-flex flex-wrap align-content-center mb-2");
            builder.AddComponentParameter(25, "Style", "flex-flow: column-reverse; margin-top: -3px !important;max-height: 42px;");
            builder.AddAttribute(26, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudTabs>(27);
                item.AddComponentParameter(28, "Elevation", 0);
                item.AddComponentParameter(29, "Class", "docs-section-content-inner relative d-flex flex-grow-1 flex-wrap justify-center align-center");
                item.AddComponentParameter(30, "Centered", false);
                item.AddComponentParameter(31, "Style", "width: fit-content; border:1px #DDE1EB solid; border-radius:1.875rem; overflow:hidden;");
                item.AddComponentParameter(32, "DisableSliderAnimation", "true");
                // The tabs display SelectedIndex and report clicks to SelectionChanged, which
                // stores the new index and refreshes, so BuildSelectedTab renders the matching
                // child.
                item.AddComponentParameter(33, "ActivePanelIndex", SelectedIndex);
                item.AddComponentParameter(34, "ActivePanelIndexChanged", EventCallback.Factory.Create<int>(this, SelectionChanged));
                item.AddAttribute(35, "ChildContent", (RenderFragment)BuildTabPanels);
                item.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(59, "\r\n        ");
            builder.OpenComponent<MudItem>(60);
            builder.AddComponentParameter(61, "xs", 12);
            builder.AddComponentParameter(62, "Style", "max-height:calc(50vh + 159px);");
            builder.AddComponentParameter(63, "Class", "mt-n3");
            builder.AddAttribute(64, "ChildContent", (RenderFragment)(item =>
            {
                // Children take the host from this cascading value, so when OnCurrentHostChanged
                // replaces host the new value reaches the active tab on the next render.
                item.OpenComponent<CascadingValue<HostModel>>(65);
                item.AddComponentParameter(66, "Value", host);
                item.AddAttribute(67, "ChildContent", (RenderFragment)BuildSelectedTab);
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildTabPanels(RenderTreeBuilder builder)
        {
            // The panels carry no content and act only as tab headers, while the selected view is
            // rendered separately below. The first panel is rounded on the left and the last on
            // the right, so the strip reads as one pill.
            builder.OpenComponent<MudTabPanel>(36);
            builder.AddComponentParameter(37, "Text", "Система");
            builder.AddComponentParameter(38, "Style", "min-width: 160px !important;text-transform:none; height: 100%; width:160px;border-radius: 1.875rem 0 0 1.875rem;");
            builder.AddComponentParameter(39, "BadgeColor", Color.Info);
            builder.AddComponentParameter(40, "Class", "pa-0");
            builder.CloseComponent();
            builder.AddMarkupContent(41, "\r\n                ");
            builder.OpenComponent<MudTabPanel>(42);
            builder.AddComponentParameter(43, "Text", "Задания");
            builder.AddComponentParameter(44, "Style", "text-transform:none; height: 100%; width:140px;border-radius: 0px;");
            builder.AddComponentParameter(45, "BadgeColor", Color.Info);
            builder.AddComponentParameter(46, "Class", "pa-0");
            builder.CloseComponent();
            builder.AddMarkupContent(47, "\r\n                ");
            builder.OpenComponent<MudTabPanel>(48);
            builder.AddComponentParameter(49, "Text", "События");
            builder.AddComponentParameter(50, "Style", "text-transform:none; height: 100%; width:140px;border-radius: 0px;");
            builder.AddComponentParameter(51, "BadgeColor", Color.Info);
            builder.AddComponentParameter(52, "Class", "pa-0");
            builder.CloseComponent();
            builder.AddMarkupContent(53, "\r\n                ");
            builder.OpenComponent<MudTabPanel>(54);
            builder.AddComponentParameter(55, "Text", "Диагностика");
            builder.AddComponentParameter(56, "Style", "text-transform:none; height: 100%;width:140px;border-radius: 0 1.875rem 1.875rem 0;");
            builder.AddComponentParameter(57, "BadgeColor", Color.Info);
            builder.AddComponentParameter(58, "Class", "pa-0");
            builder.CloseComponent();
        }

        private void BuildSelectedTab(RenderTreeBuilder builder)
        {
            // Only one child is in the tree at a time, so switching tabs removes the previous
            // component and creates the new one.
            if (SelectedIndex == 0)
            {
                builder.OpenComponent<HostCommonInfo>(68);
                builder.AddComponentReferenceCapture(69, value => hostCommonInfo = (HostCommonInfo)value);
                builder.CloseComponent();
            }
            else if (SelectedIndex == 1)
            {
                builder.OpenComponent<HostTasks>(70);
                builder.AddComponentReferenceCapture(71, value => hostTasks = (HostTasks)value);
                builder.CloseComponent();
            }
            else if (SelectedIndex == 2)
            {
                builder.OpenComponent<HostEvents>(72);
                builder.AddComponentReferenceCapture(73, value => hostEvents = (HostEvents)value);
                builder.CloseComponent();
            }
            else if (SelectedIndex == 3)
            {
                builder.OpenComponent<HostControl>(74);
                builder.AddComponentReferenceCapture(75, value => hostControl = (HostControl)value);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Returns at once while Overwhelmed is set, unless required is true. Otherwise it
        /// refreshes this component through the base class and then passes the same arguments to
        /// each captured child.
        /// </summary>
        public override void Refresh(string source = "", bool required = false)
        {
            if (Overwhelmed && !required) return;

            base.Refresh(source, required);

            if (hostTasks != null) hostTasks.Refresh(source, required);
            if (hostCommonInfo != null) hostCommonInfo.Refresh(source, required);
            if (hostEvents != null) hostEvents.Refresh(source, required);
            if (hostControl != null) hostControl.Refresh(source, required);
        }

        public void SelectionChanged(int sel) 
        {
            SelectedIndex = sel;

            Refresh("", false);
        }

        /// <summary>
        /// A plain refresh that is not required, so it is skipped while Overwhelmed is set.
        /// </summary>
        public void Reload()
        {
           Refresh("", false);
        }

        /// <summary>
        /// The subscription lets the page follow every later host change in the session's list, and
        /// it stays attached until Dispose. A host passed as a parameter takes precedence over the
        /// list's current host.
        /// </summary>
        protected override void OnInitialized()
        {
            //Подпись на событие в дереве выбора компа. При выборе получаем инфу о компе
            session.area.hostList.CurrentChangeNotify += new EventHandler(OnCurrentHostChanged);
            // The list raised its change before this page existed: the host chosen there is shown.
            host ??= session.area.hostList.CurrentHost;
        }

        private void OnCurrentHostChanged(object? sender, EventArgs eArgs)
        {
            // Events whose arguments are not DataEventArgs carrying a HostModel are ignored and
            // leave the page unchanged.
            if (eArgs is DataEventArgs arg
                && arg.EventData is HostModel hm)
            {
                host = hm;
                Reload();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // The handler is detached only while the session's area reports that it is running;
            // otherwise the subscription is left as it is.
            if (session?.area?.IsRunning ?? false)
            {
                // A new delegate built from the same instance method on the same object compares
                // equal to the one added in OnInitialized, so this removes that subscription.
                session.area.hostList.CurrentChangeNotify -= new EventHandler(OnCurrentHostChanged);
            }
        }
    }
}
