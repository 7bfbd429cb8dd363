/*
 * Renders a dashboard tile that shows how many packages and scripts the Windows, Linux and file
 * repository services report, and opens a repository page when the tile or one of its two cards is
 * clicked. BuildRenderTree lays out the tile and calls RenderOsCard once per system, and each card
 * calls RenderCountRow once per count. The counts live in linData and winData, and the
 * On...RepoUpdate handlers fill them. Those handlers run once from OnInitializedAsync and again
 * whenever the services raise their notify events. Dispose removes every subscription that
 * OnInitializedAsync adds. A spinner stands in for a count until the matching service's FullReady
 * is true.
 */
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.RepoSettings;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    /// <summary>
    /// Tile component; the counts it shows come from the three injected repository services, and it
    /// must be disposed so their events stop reaching it.
    /// </summary>
    public class RepositoryCommonInfo : ComponentPlus, IDisposable
    {
        /// <summary>
        /// Raw style markup added at the start of the tile's content on every render; it sets badge
        /// placement, no-wrap text for the w-space class, and hides vertical overflow in table
        /// containers.
        /// </summary>
        private const string TileStyles = "<style>\r\n        .mud-badge.mud-badge-bottom.right.mud-badge-overlap {\r\n            inset: calc(100% - 14px) auto auto calc(100% - 14px);\r\n        }\r\n\r\n        .w-space{\r\n            white-space: nowrap;\r\n        }\r\n\r\n        .mud-table-container {\r\n            width: 100%;\r\n            overflow-y: hidden;\r\n        }\r\n    </style>\r\n\r\n\r\n    ";
        /// <summary>
        /// SVG path markup passed as the Icon parameter of the Windows card's MudIcon.
        /// </summary>
        private const string WindowsIcon = "<path d=\"M3.008 11.471v-5.554l6.347-1.396v6.855l-6.347 0.095zM20.992 1.95v9.257l-10.579 0.159v-7.077l10.579-2.338zM3.008 12.529l6.347 0.095v7.204l-6.347-1.217v-6.083zM20.992 12.793v9.257l-10.579-2.021v-7.395l10.579 0.159z\"/>";
        /// <summary>
        /// SVG path markup passed as the Icon parameter of the Linux card's MudIcon.
        /// </summary>
        private const string LinuxIcon = "<path d=\"M20.812 18.664c-1.164-.328-.834-1.798-1.333-2.557.354-1.350.093-2.796-.664-3.963-.775-1.415-1.801-2.672-2.650-4.037-.616-1.506-.105-3.221-.738-4.734-.413-1.499-1.943-2.550-3.491-2.361-1.292.083-2.720.825-2.960 2.210-.413 1.763.289 3.581-.102 5.344-.816 1.243-1.926 2.332-2.337 3.804-.243 1.070-.977 1.995-1.042 3.094.05.880-.9 1.776-1.844 1.841-1.283.149-.72 1.468-.735 2.276-.677.992-.085 2.123 1.110 2.125 1.220.097 2.357.536 3.498.940 1.055.6 2.007-.093 2.759-.627 1.445-.267 2.943-.307 4.380.028.501 1.198 2.254 1.230 3.011.277 1.018-.918 2.380-1.330 3.440-2.173.474-.444.315-1.271-.302-1.487zm-10.854-.098c-.393-.986-1.510-1.383-2.196-2.140-.855-.918-.477-2.394.054-3.387.607-1.028.685-2.314 1.483-3.238.462-.392.237-1.973.932-1.078 1.068.913 2.176-.328 3.159-.742.801-.130.914 1.422 1.360 2.047.706 1.760 1.685 3.582 1.337 5.542.05.733-1.350.312-1.057 1.380.01 1.019.073 2.114-1.027 2.606-1.090.809-2.534.813-3.829.719l-.686-.785a.843.843 0 0 0 .470-.924zm.870-12.940c.001-.437-.883-1.369-1.250-.473.170-1.385 1.558-.578 1.250.473zm2.719.333c.545-1.303-1.626-1.676-1.403-.225-.746-1.004 1.122-2.340 1.524-.885.120.364.083.783-.121 1.110zm-.350 1.177c-.745.288-1.550 1.380-2.373.893-.590-.291-1.070-.842-.210-1.173.720-.954 1.810-.088 2.582.280zm2.592 13.443c.274-1.106.401-2.246.256-3.380.015-.093.259 1.416 1.043 1.200.732.043 1.529-.286 1.877-.961-.190 1.021.726 1.637 1.336 2.107-.986.630-2.160.993-2.960 1.891-.793.980-1.891.271-1.552-.857zM3.880 18.706c-.183-1.083 1.851-.386 1.930-1.598.560-1.142 1.408.777 1.752 1.284.406.943 1.340 1.594 1.587 2.590-.1 1.258-1.513.847-2.269.462-.945-.492-2.012-.570-3.036-.790-.471-.403.430-1.353.036-1.948z\"/>";
        /// <summary>
        /// Inline style given to each MudProgressCircular that RenderCountRow shows while a service
        /// is not ready.
        /// </summary>
        private const string ProgressStyle = "color: #42A5F5; width: 0.938rem; height: 0.938rem;";
        /// <summary>
        /// Whitespace markup added between table rows, keeping the spacing a template would
        /// produce.
        /// </summary>
        private const string RowSpacing = "\r\n                                            ";
        /// <summary>
        /// Whitespace markup added between the caption cell and the value cell of each row.
        /// </summary>
        private const string CellSpacing = "\r\n                                                ";

        /// <summary>
        /// Sequence numbers are fixed per call site so Blazor can match frames between renders.
        /// Each helper call is given a base number, and its offsets must not reach the next call's
        /// base. The Windows card takes 35..81 and its rows start at 82. Each row takes 19 numbers
        /// plus one for the spacing after it, so the rows use 82..100, 101, 102..120, 121 and
        /// 122..140. Spacing 141 comes next, then the Linux card at 142..188, and its rows run from
        /// 189 to 247.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Outer grid item is full width at xs and sm and half width at lg and xl.
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "sm", 12);
            builder.AddComponentParameter(3, "lg", 6);
            builder.AddComponentParameter(4, "xl", 6);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(outer =>
            {
                outer.AddMarkupContent(6, TileStyles);
                outer.OpenComponent<MudLink>(7);
                // A click anywhere on the tile calls OpenRepository with no argument. That call
                // goes to the general repository page, unless a card has just set noLinkedClick.
                outer.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenRepository()));
                outer.AddComponentParameter(9, "Style", "text-decoration: none;");
                outer.AddAttribute(10, "ChildContent", (RenderFragment)(link =>
                {
                    link.OpenComponent<MudItem>(11);
                    link.AddComponentParameter(12, "xs", 12);
                    link.AddAttribute(13, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudPaper>(14);
                        item.AddComponentParameter(15, "Style", "border-radius: 2.813rem;min-height:382px;");
                        item.AddComponentParameter(16, "Class", "d-flex flex-wrap");
                        item.AddComponentParameter(17, "Elevation", 25);
                        item.AddAttribute(18, "ChildContent", (RenderFragment)(paper =>
                        {
                            paper.OpenComponent<MudItem>(19);
                            paper.AddComponentParameter(20, "xs", 12);
                            paper.AddComponentParameter(21, "Class", "px-10 pt-8");
                            paper.AddAttribute(22, "ChildContent", (RenderFragment)(header =>
                            {
                                header.OpenComponent<MudText>(23);
                                header.AddComponentParameter(24, "Typo", Typo.h6);
                                header.AddComponentParameter(25, "Style", "text-transform:uppercase;");
                                header.AddAttribute(26, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(27, "Репозитории")));
                                header.CloseComponent();
                            }));
                            paper.CloseComponent();
                            // Whitespace markup between the header item and the container.
                            paper.AddMarkupContent(28, "\r\n\r\n\r\n\r\n                ");
                            paper.OpenComponent<MudContainer>(29);
                            paper.AddComponentParameter(30, "Class", "mb-8");
                            paper.AddAttribute(31, "ChildContent", (RenderFragment)(container =>
                            {
                                container.OpenComponent<MudGrid>(32);
                                container.AddComponentParameter(33, "Class", "justify-center");
                                container.AddAttribute(34, "ChildContent", (RenderFragment)(grid =>
                                {
                                    // Windows card: unix is false, so its click opens the Windows
                                    // page. The lambda adds three count rows, and all three wait
                                    // on winRepoSrv.FullReady.
                                    RenderOsCard(grid, 35, false, WindowsIcon, "Windows", "m-lg-1 mr-3",
                                        "d-flex justify-content-center align-self-center", rows =>
                                        {
                                            // Row base 82 leaves 82..100 for this row, so the
                                            // spacing frame after it can take 101.
                                            RenderCountRow(rows, 82, "i-m i-category", " Дистрибутивов", "d-flex align-center", winRepoSrv.FullReady, winData.MSICount);
                                            rows.AddMarkupContent(101, RowSpacing);
                                            RenderCountRow(rows, 102, "i-m i-keyboard", " Программ (exe)", "d-flex align-center w-space", winRepoSrv.FullReady, winData.EXECount);
                                            rows.AddMarkupContent(121, RowSpacing);
                                            RenderCountRow(rows, 122, "i-m i-simcard", " Скриптов", "d-flex align-center", winRepoSrv.FullReady, winData.ScriptCount);
                                        });
                                    grid.AddMarkupContent(141, "\r\n\r\n                        ");
                                    // Linux card: unix is true. The deb and rpm rows wait on
                                    // linRepoSrv.FullReady. The script row waits on
                                    // fileRepoSrv.FullReady because OnFileRepoUpdate fills
                                    // linData.ScriptCount from the file repository service.
                                    RenderOsCard(grid, 142, true, LinuxIcon, "Linux", "m-1 mr-3",
                                        "text-center d-flex justify-content-center align-self-center", rows =>
                                        {
                                            RenderCountRow(rows, 189, "i-m i-category", " DEB-пакетов", "d-flex align-center w-space", linRepoSrv.FullReady, linData.DEBCount);
                                            rows.AddMarkupContent(208, RowSpacing);
                                            RenderCountRow(rows, 209, "i-m i-category", " RPM-пакетов", "d-flex align-center w-space", linRepoSrv.FullReady, linData.RPMCount);
                                            rows.AddMarkupContent(228, RowSpacing);
                                            RenderCountRow(rows, 229, "i-m i-simcard", " Скриптов", "d-flex align-center", fileRepoSrv.FullReady, linData.ScriptCount);
                                        });
                                }));
                                container.CloseComponent();
                            }));
                            paper.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    link.CloseComponent();
                }));
                outer.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders one system card and uses offsets seq+0 through seq+46, so the caller must leave
        /// 47 numbers free. The rows fragment is called inside the tbody element, so its frames
        /// land in the table body. The frames it adds carry the caller's own sequence numbers, not
        /// offsets from seq.
        /// </summary>
        private void RenderOsCard(RenderTreeBuilder b, int seq, bool unix, string iconPath, string title,
            string titleClass, string contentClass, RenderFragment rows)
        {
            b.OpenComponent<MudItem>(seq);
            b.AddComponentParameter(seq + 1, "xs", 12);
            b.AddComponentParameter(seq + 2, "sm", 6);
            b.AddComponentParameter(seq + 3, "lg", 6);
            b.AddComponentParameter(seq + 4, "xl", 6);
            // Card-level click handler. It calls OpenRepository with a concrete unix value, which
            // picks the system-specific path and sets noLinkedClick.
            b.AddComponentParameter(seq + 5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenRepository(unix)));
            b.AddAttribute(seq + 6, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudCard>(seq + 7);
                item.AddComponentParameter(seq + 8, "Elevation", 0);
                item.AddComponentParameter(seq + 9, "Class", "align-start justify-center mud-width-full");
                item.AddComponentParameter(seq + 10, "Style", "background-color: transparent;");
                item.AddAttribute(seq + 11, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardHeader>(seq + 12);
                    card.AddComponentParameter(seq + 13, "Class", "align-self-center");
                    card.AddAttribute(seq + 14, "CardHeaderContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<MudText>(seq + 15);
                        header.AddComponentParameter(seq + 16, "Class", "d-flex justify-content-center");
                        header.AddAttribute(seq + 17, "ChildContent", (RenderFragment)(headerText =>
                        {
                            headerText.OpenComponent<MudPaper>(seq + 18);
                            headerText.AddComponentParameter(seq + 19, "Width", "7.5rem");
                            headerText.AddComponentParameter(seq + 20, "Height", "3.313rem");
                            headerText.AddComponentParameter(seq + 21, "Class", "align-self-center d-flex");
                            headerText.AddComponentParameter(seq + 22, "Style", "background-color:#F3F4F5;border-radius:0.938rem;align-items: center;justify-content: center;");
                            headerText.AddComponentParameter(seq + 23, "Elevation", 0);
                            headerText.AddAttribute(seq + 24, "ChildContent", (RenderFragment)(badge =>
                            {
                                badge.OpenComponent<MudIcon>(seq + 25);
                                badge.AddComponentParameter(seq + 26, "Icon", iconPath);
                                badge.AddComponentParameter(seq + 27, "Size", Size.Medium);
                                badge.AddComponentParameter(seq + 28, "Class", "ml-3");
                                badge.CloseComponent();
                                badge.OpenComponent<MudText>(seq + 29);
                                badge.AddComponentParameter(seq + 30, "Typo", Typo.subtitle2);
                                badge.AddComponentParameter(seq + 31, "Class", titleClass);
                                // The title is added as text content, not markup, so it is not
                                // parsed as HTML; this differs from the captions in
                                // RenderCountRow.
                                badge.AddAttribute(seq + 32, "ChildContent", (RenderFragment)(text => text.AddContent(seq + 33, title)));
                                badge.CloseComponent();
                            }));
                            headerText.CloseComponent();
                        }));
                        header.CloseComponent();
                    }));
                    card.CloseComponent();
                    card.AddMarkupContent(seq + 34, "\r\n                                ");
                    card.OpenComponent<MudCardContent>(seq + 35);
                    card.AddComponentParameter(seq + 36, "Class", contentClass);
                    card.AddAttribute(seq + 37, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<MudSimpleTable>(seq + 38);
                        content.AddComponentParameter(seq + 39, "Dense", true);
                        content.AddComponentParameter(seq + 40, "Hover", false);
                        content.AddComponentParameter(seq + 41, "Bordered", false);
                        content.AddComponentParameter(seq + 42, "Striped", false);
                        content.AddComponentParameter(seq + 43, "Style", "width:16rem;");
                        content.AddComponentParameter(seq + 44, "Elevation", 0);
                        content.AddAttribute(seq + 45, "ChildContent", (RenderFragment)(table =>
                        {
                            table.OpenElement(seq + 46, "tbody");
                            // The caller-supplied rows fragment writes its tr elements into this
                            // builder.
                            rows(table);
                            table.CloseElement();
                        }));
                        content.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                item.CloseComponent();
            }));
            b.CloseComponent();
        }

        /// <summary>
        /// Renders one table row and uses offsets seq+0 through seq+18, so 19 numbers. The first
        /// cell holds an icon and the caption, added as raw markup. The second cell holds either a
        /// spinner or the count.
        /// </summary>
        private static void RenderCountRow(RenderTreeBuilder b, int seq, string icon, string caption,
            string textClass, bool ready, int count)
        {
            b.OpenElement(seq, "tr");
            b.OpenElement(seq + 1, "td");
            b.OpenComponent<MudText>(seq + 2);
            b.AddComponentParameter(seq + 3, "Typo", Typo.body2);
            b.AddComponentParameter(seq + 4, "Class", textClass);
            b.AddAttribute(seq + 5, "ChildContent", (RenderFragment)(text =>
            {
                text.OpenComponent<MudIcon>(seq + 6);
                text.AddComponentParameter(seq + 7, "Icon", icon);
                text.AddComponentParameter(seq + 8, "Size", Size.Small);
                text.AddComponentParameter(seq + 9, "Class", "mr-3");
                text.CloseComponent();
                text.AddMarkupContent(seq + 10, caption);
            }));
            b.CloseComponent();
            b.CloseElement();
            b.AddMarkupContent(seq + 11, CellSpacing);
            b.OpenElement(seq + 12, "td");
            // While ready is false the count is not shown at all, even if it is already non-zero.
            // For example, a count of 3 with FullReady false still shows only the spinner.
            if (!ready)
            {
                // The spinner branch uses offsets 13..17 and the count branch uses 18. Because the
                // two branches use different sequence numbers, Blazor treats switching from one to
                // the other as replacing the content.
                b.OpenComponent<MudProgressCircular>(seq + 13);
                b.AddComponentParameter(seq + 14, "Class", "ms-0 my-n2");
                b.AddComponentParameter(seq + 15, "Size", Size.Small);
                b.AddComponentParameter(seq + 16, "Style", ProgressStyle);
                b.AddComponentParameter(seq + 17, "Indeterminate", true);
                b.CloseComponent();
            }
            else
            {
                b.AddContent(seq + 18, count);
            }
            b.CloseElement();
            b.CloseElement();
        }

        /// <summary>
        /// When true, the next OpenRepository call only clears the flag and does not navigate. A
        /// card click sets it, so the same click reaching the enclosing link does not navigate a
        /// second time.
        /// </summary>
        public bool noLinkedClick { get; set; } = false;
        private void NoLinkedClick()
        {
            noLinkedClick = true;
        }

        /// <summary>
        /// Maps unix to a path: null gives the general page, true the Linux page, and false the
        /// Windows page. Example: a Linux card click with workSpace.Disconnected false navigates to
        /// the Linux path and sets the flag. The link's call that follows sees the flag, resets it
        /// to false, and returns. When workSpace.Disconnected is true, neither call navigates and
        /// the flag is not set.
        /// </summary>
        private void OpenRepository(bool? unix = null)
        {
            if (noLinkedClick)
            {
                noLinkedClick = false;
            }
            else
            {
                if (!workSpace.Disconnected)
                {
                    string path = "/console/repository";
                    if (unix == true)
                        path = "/console/repository/linux";
                    else if (unix == false)
                        path = "/console/repository/windows";
                    // Only card clicks, which pass a non-null unix, arm the flag. A click directly
                    // on the link area leaves it false.
                    if (unix != null)
                    {
                        NoLinkedClick();
                    }
                    navigator.NavigateTo(path);
                }
            }
        }
        /// <summary>
        /// Supplies the script count shown in the Linux card and the readiness of that row.
        /// </summary>
        [Inject] private ConsoleFileRepoService fileRepoSrv { get; set; } = null;        
        [Inject] private LinRepositoryService linRepoSrv { get; set; } = null;
        [Inject] private WinRepositoryService winRepoSrv { get; set; } = null;

        [Inject] private NavigationManager navigator { get; set; } = null;
        /// <summary>
        /// Each service is subscribed only if it was injected. After subscribing, the three update
        /// handlers are called directly with null arguments, so counts are filled before any event
        /// fires. The Linux and Windows services send ReadNotify to OnRepoEnabledUpdate, but the
        /// file service sends it to OnFileRepoUpdate and so re-reads its script count.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (linRepoSrv != null)
            {
                linRepoSrv.RepoUpdateNotify += OnLinRepoUpdate;
                linRepoSrv.RepoEnabledChangedNotify += OnRepoEnabledUpdate;
                linRepoSrv.RepoEnabledDefinedNotify += OnRepoEnabledDefined;
                linRepoSrv.ReadNotify += OnRepoEnabledUpdate;
            }
            if (winRepoSrv != null)
            {
                winRepoSrv.RepoUpdateNotify += OnWinRepoUpdate;
                winRepoSrv.ReadNotify += OnRepoEnabledUpdate;
                winRepoSrv.RepoEnabledDefinedNotify += OnRepoEnabledDefined;
                winRepoSrv.RepoEnabledChangedNotify += OnRepoEnabledUpdate;
            }
            if (fileRepoSrv != null)
            {
                fileRepoSrv.RepoUpdateNotify += OnFileRepoUpdate;
                fileRepoSrv.ReadNotify += OnFileRepoUpdate;
                fileRepoSrv.RepoEnabledChangedNotify += OnRepoEnabledUpdate;
                fileRepoSrv.RepoEnabledDefinedNotify += OnRepoEnabledDefined;
            }
            // OnLinRepoUpdate reads linRepoSrv without a null check, so this call needs the Linux
            // service to be injected.
            OnLinRepoUpdate(null, null);
            OnWinRepoUpdate(null, null);
            OnFileRepoUpdate(null, null);
            Refresh();
        }
        /// <summary>
        /// Removes exactly the handler-event pairs added in OnInitializedAsync, so the services no
        /// longer hold or call this component's handlers after disposal. Any pair added there must
        /// also be removed here.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (linRepoSrv != null)
            {
                linRepoSrv.RepoUpdateNotify -= OnLinRepoUpdate;
                linRepoSrv.RepoEnabledChangedNotify -= OnRepoEnabledUpdate;
                linRepoSrv.RepoEnabledDefinedNotify -= OnRepoEnabledDefined;
                linRepoSrv.ReadNotify -= OnRepoEnabledUpdate;
            }
            if (winRepoSrv != null)
            {
                winRepoSrv.RepoUpdateNotify -= OnWinRepoUpdate;
                winRepoSrv.ReadNotify -= OnRepoEnabledUpdate;
                winRepoSrv.RepoEnabledDefinedNotify -= OnRepoEnabledDefined;
                winRepoSrv.RepoEnabledChangedNotify -= OnRepoEnabledUpdate;
            }
            if (fileRepoSrv != null)
            {
                fileRepoSrv.RepoUpdateNotify -= OnFileRepoUpdate;
                fileRepoSrv.ReadNotify -= OnFileRepoUpdate;
                fileRepoSrv.RepoEnabledChangedNotify -= OnRepoEnabledUpdate;
                fileRepoSrv.RepoEnabledDefinedNotify -= OnRepoEnabledDefined;
            }
        }
        /// <summary>
        /// Linux-side counts read by BuildRenderTree. ScriptCount is written by OnFileRepoUpdate,
        /// not by OnLinRepoUpdate.
        /// </summary>
        private LinuxData linData = new LinuxData();
        /// <summary>
        /// Plain holder for the Linux card's counts; every count starts at 0 until a handler fills
        /// it.
        /// </summary>
        public class LinuxData
        {
            public int DEBCount { get; set; } = 0;
            public int RPMCount { get; set; } = 0;
            public int ScriptCount { get; set; } = 0;
        }
        private WindowsData winData = new WindowsData();
        /// <summary>
        /// Plain holder for the Windows counts; OnWinRepoUpdate fills all four values together.
        /// </summary>
        public class WindowsData
        {
            public int MSICount { get; set; } = 0;
            public int MSPCount { get; set; } = 0;
            public int EXECount { get; set; } = 0;
            public int ScriptCount { get; set; } = 0;
        }
        /// <summary>
        /// GetPackagesCount is called before the DEBCount and RPMCount properties are read. Its
        /// return value is not used, so the shown counts come only from those properties.
        /// </summary>
        private void OnLinRepoUpdate(object? sender, EventArgs eArgs)
        {
            linRepoSrv.GetPackagesCount();
            linData.DEBCount = linRepoSrv.DEBCount;
            linData.RPMCount = linRepoSrv.RPMCount;
            Refresh();
        }
        private void OnWinRepoUpdate(object? sender, EventArgs eArgs)
        {
            // A missing service gives 0 through the null-conditional call and ?? 0, and the same
            // holds for the three lines below.
            winData.MSICount = winRepoSrv?.GetMsiCount() ?? 0;
            winData.MSPCount = winRepoSrv?.GetMspCount() ?? 0;
            winData.EXECount = winRepoSrv?.GetExeCount() ?? 0;
            winData.ScriptCount = winRepoSrv?.GetScriptCount() ?? 0;
            Refresh();
        }
        private void OnFileRepoUpdate(object? sender, EventArgs eArgs)
        {
            // The file repository service is the only source of the script count shown under
            // Linux; it is 0 when that service is absent.
            linData.ScriptCount = fileRepoSrv?.GetScriptCount() ?? 0;
            Refresh();
        }
        /// <summary>
        /// A warning snackbar is shown only when all of these hold: the args are DataEventArgs, the
        /// internal event is REPO_ENABLED_CHANGED, the payload is a Repository, and its Enabled is
        /// not null. Any other event just calls Refresh. True and false pick the two message
        /// endings, and a null Enabled shows nothing.
        /// </summary>
        private void OnRepoEnabledUpdate(object? sender, EventArgs eArgs)
        {
            if (eArgs is DataEventArgs data && data.InternalEvent == INTERNAL_EVENT.REPO_ENABLED_CHANGED &&
                            data.EventData is Repository repo)
            {
                if (repo.Enabled != null)
                {
                    Snackbar.Add($"Репозиторий {repo.Name} " + (repo.Enabled == true ? "доступен" : "недоступен"),
                            MudBlazor.Severity.Warning);
                }
            }
            Refresh();
        }
        /// <summary>
        /// Uses the same filter as OnRepoEnabledUpdate. The sender's type picks which service's
        /// counts to re-read, but readiness is checked on the injected field, not on the sender.
        /// Example: a LinRepositoryService sender while linRepoSrv.FullReady is true re-runs
        /// OnLinRepoUpdate. That call refreshes, and Refresh is then called again at the end. If
        /// the matching service is not ready, the counts are not re-read.
        /// </summary>
        private void OnRepoEnabledDefined(object? sender, EventArgs eArgs)
        {
            if (eArgs is DataEventArgs data && data.InternalEvent == INTERNAL_EVENT.REPO_ENABLED_CHANGED &&
                            data.EventData is Repository repo)
            {
                if (repo.Enabled != null)
                {
                    if (sender is LinRepositoryService lrs && linRepoSrv.FullReady == true)
                    {
                        OnLinRepoUpdate(null, null);
                    }
                    else if (sender is WinRepositoryService wrs && winRepoSrv.FullReady == true)
                    {
                        OnWinRepoUpdate(null, null);
                    }
                    else if (sender is ConsoleFileRepoService crs && fileRepoSrv.FullReady == true)
                    {
                        OnFileRepoUpdate(null, null);
                    }
                }
            }
            Refresh();
        }
    }
}
