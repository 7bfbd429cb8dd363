/*
 * Renders a test page that lists the entries of the console's file repository, filters them by
 * name and fetches single files into a local folder. OnInitialized loads the listing from the
 * page's own base address plus "api/files/" into the files field. BuildRenderTree then lays out a
 * title bar, a search panel and a table whose rows come from GetRepoItems. The search text in
 * findFile is the shared state: the text field writes it, both clear actions reset it, and each
 * render filters the list by it. Row buttons call GetFile, and GetFileError when session.Chummy is
 * set; both save into test/DOWNLOAD under CommonData.WebRootPath and report the outcome through
 * Snackbar messages.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.FileRepo;
using Welletec.GARVANEX.Console.Data;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    /// <summary>
    /// The TEST button in the title bar navigates back to this same route.
    /// </summary>
    [Route("/console/filesrepotest")]
    public class FileRepoTest : ComponentPlus
    {
        [Inject]
        private IDialogService DialogService { get; set; } = null!;

        /// <summary>
        /// Dereferenced with the null-forgiving operator in CopyToClipboard, so a ClipboardService
        /// must be registered for the download buttons to get past the clipboard step.
        /// </summary>
        [Inject]
        ClipboardService? clipboard { get; set; } = null;

        /// <summary>
        /// Supplies BaseUri for RepoAddress and performs the TEST button navigation; it is also
        /// dereferenced with "!", so it must be injected.
        /// </summary>
        [Inject]
        NavigationManager? navigator { get; set; } = null;

        [Inject]
        Microsoft.JSInterop.IJSRuntime? JsRuntime { get; set; } = null;

        /// <summary>
        /// Chooses the DownloadFile branch: true reads the response as multipart content and
        /// creates the target file, false only reports the HTTP status name.
        /// </summary>
        private bool justSave { get; set; } = true;

        /// <summary>
        /// The breadcrumb trail shown in the title bar; the last item is disabled, so it marks the
        /// current page rather than acting as a link.
        /// </summary>
        private List<BreadcrumbItem> _items =
            [
                new BreadcrumbItem("", href: "#", icon: "i-xl i-home-2" ),
                new BreadcrumbItem("Настройка репозиториев", href: "/console/repository"),
                new BreadcrumbItem("Файловый репозиторий ЦОК", href: "/console/repository/files"),
                new BreadcrumbItem("Тестирование файлового репозитория", null,disabled: true)
            ];

        /// <summary>
        /// Stays null until GetFiles deserializes a listing; while null, GetRepoItems also yields
        /// null through the "?." operators.
        /// </summary>
        private IList<FileRepoElement>? files;

        /// <summary>
        /// Current search text; when it is empty, GetRepoItems applies no name filter.
        /// </summary>
        private string findFile { get; set; } = "";
        /// <summary>
        /// When either flag is true, the table gets a fixed height, so its header and footer stay
        /// in view while the body scrolls.
        /// </summary>
        private bool fixed_header = true;
        private bool fixed_footer = true;

        /// <summary>
        /// The render tree is built by hand: every sequence number is a literal constant that stays
        /// the same between renders, so Blazor's diffing can match frames. New frames need their
        /// own unused literal, and every Open call must be balanced by a Close call in nesting
        /// order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudContainer>(0);
            builder.AddComponentParameter(1, "Class", "px-0");
            builder.AddComponentParameter(2, "MaxWidth", MaxWidth.False);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudGrid>(4);
                container.AddComponentParameter(5, "Spacing", 3);
                container.AddAttribute(6, "ChildContent", (RenderFragment)(grid =>
                {
                    // The title bar goes in first, so it sits above the content paper in the grid.
                    BuildTitleBar(grid);
                    BuildContentPaper(grid);
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds a full-width row with the breadcrumbs on the left and the TEST button on the
        /// right.
        /// </summary>
        private void BuildTitleBar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(7);
            builder.AddComponentParameter(8, "xs", 12);
            builder.AddComponentParameter(9, "Class", "align-self-start");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudStack>(11);
                item.AddComponentParameter(12, "Row", true);
                item.AddAttribute(13, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudItem>(14);
                    stack.AddComponentParameter(15, "xs", 12);
                    stack.AddAttribute(16, "ChildContent", (RenderFragment)(crumbs =>
                    {
                        crumbs.OpenComponent<MudBreadcrumbs>(17);
                        crumbs.AddComponentParameter(18, "Class", "py-0");
                        // The cast matches the IReadOnlyList type that MudBreadcrumbs expects for
                        // Items; the List itself is passed, not a copy.
                        crumbs.AddComponentParameter(19, "Items", (IReadOnlyList<BreadcrumbItem>)_items);
                        crumbs.CloseComponent();
                    }));
                    stack.CloseComponent();

                    // The spacer takes up the free width of the row, which pushes the TEST button
                    // to the far end.
                    stack.OpenComponent<MudSpacer>(21);
                    stack.CloseComponent();

                    stack.OpenComponent<MudButton>(23);
                    stack.AddComponentParameter(24, "Variant", Variant.Outlined);
                    stack.AddComponentParameter(25, "Style", "color:aqua;");
                    stack.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    {
                        navigator!.NavigateTo("/console/filesrepotest");
                    }));
                    stack.AddAttribute(27, "ChildContent", (RenderFragment)(button => button.AddContent(28, "TEST")));
                    stack.CloseComponent();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps the search panel and the files table in a rounded paper, stacked vertically with
        /// search on top.
        /// </summary>
        private void BuildContentPaper(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(30);
            builder.AddComponentParameter(31, "Height", "100%");
            builder.AddComponentParameter(32, "Width", "100%");
            builder.AddComponentParameter(33, "Elevation", 25);
            builder.AddComponentParameter(34, "Style", "border-radius: 2.813rem;overflow:hidden;");
            builder.AddAttribute(35, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudStack>(36);
                paper.AddComponentParameter(37, "Row", false);
                paper.AddAttribute(38, "ChildContent", (RenderFragment)(stack =>
                {
                    BuildSearchPanel(stack);
                    BuildFilesTable(stack);
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the search field and the reset button. Because Immediate is true, ValueChanged
        /// fires as the user types, and each EventCallback created with "this" as receiver
        /// re-renders the component, so the table filter follows the input.
        /// </summary>
        private void BuildSearchPanel(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(39);
            builder.AddComponentParameter(40, "xs", 6);
            builder.AddComponentParameter(41, "Class", "align-content-start justify-content-start px-10 pt-6");
            builder.AddAttribute(42, "ChildContent", (RenderFragment)(item =>
            {
                // The plain div wraps the MudStack, so below, CloseComponent for the stack comes
                // before CloseElement for the div.
                item.OpenElement(43, "div");
                item.OpenComponent<MudStack>(44);
                item.AddComponentParameter(45, "Row", true);
                item.AddComponentParameter(46, "Class", "align-self-center justify-content-start gap-2");
                item.AddAttribute(47, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudItem>(48);
                    stack.AddComponentParameter(49, "Class", "align-self-center");
                    stack.AddComponentParameter(50, "Style", "width:30%; min-width:150px;");
                    stack.AddAttribute(51, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<MudTextField<string>>(52);
                        field.AddComponentParameter(53, "Margin", Margin.Dense);
                        field.AddComponentParameter(54, "Class", "align-self-center");
                        field.AddComponentParameter(55, "Clearable", true);
                        // Clearing the field with its built-in button empties findFile before
                        // calling Refresh(""), so the next render shows the full list.
                        field.AddComponentParameter(56, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                        {
                            findFile = string.Empty;
                            Refresh("");
                        }));
                        field.AddComponentParameter(57, "Label", "Поиск файла");
                        field.AddComponentParameter(58, "Variant", Variant.Outlined);
                        field.AddComponentParameter(59, "Immediate", true);
                        field.AddComponentParameter(60, "Adornment", Adornment.End);
                        field.AddComponentParameter(61, "AdornmentIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                        field.AddComponentParameter(62, "AdornmentColor", Color.Default);
                        // Clicking the search icon goes through FindFile.
                        field.AddComponentParameter(63, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, FindFile));
                        // Key presses go to OnFindFileKeyDown, which acts only on the two Enter
                        // keys.
                        field.AddComponentParameter(64, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, (KeyboardEventArgs e) => OnFindFileKeyDown(e)));
                        field.AddComponentParameter(65, "Value", findFile);
                        // Only stores the text; filtering happens when GetRepoItems runs during
                        // the next render.
                        field.AddComponentParameter(66, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { findFile = value; }));
                        field.CloseComponent();
                    }));
                    stack.CloseComponent();

                    stack.OpenComponent<MudToolBar>(68);
                    stack.AddComponentParameter(69, "Class", "px-0");
                    stack.AddAttribute(70, "ChildContent", (RenderFragment)(toolbar =>
                    {
                        toolbar.OpenComponent<MudTooltip>(71);
                        toolbar.AddComponentParameter(72, "Text", "Сбросить поиск");
                        toolbar.AddAttribute(73, "ChildContent", (RenderFragment)(tooltip =>
                        {
                            tooltip.OpenComponent<MudFab>(74);
                            tooltip.AddComponentParameter(75, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 5V1L7 6l5 5V7c3.31 0 6 2.69 6 6s-2.69 6-6 6-6-2.69-6-6H4c0 4.42 3.58 8 8 8s8-3.58 8-8-3.58-8-8-8z\"/>");
                            tooltip.AddComponentParameter(76, "DropShadow", false);
                            tooltip.AddComponentParameter(77, "Color", Color.Default);
                            tooltip.AddComponentParameter(78, "Size", Size.Small);
                            // The reset button does the same as the field's clear button: empty
                            // findFile, then Refresh("").
                            tooltip.AddComponentParameter(79, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                            {
                                findFile = string.Empty;
                                Refresh("");
                            }));
                            tooltip.CloseComponent();
                        }));
                        toolbar.CloseComponent();
                    }));
                    stack.CloseComponent();
                }));
                item.CloseComponent();
                item.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the six-column table. Items comes from GetRepoItems on every render, so it always
        /// reflects the current files and findFile.
        /// </summary>
        private void BuildFilesTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(81);
            builder.AddComponentParameter(82, "xs", 12);
            builder.AddAttribute(83, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudTable<FileRepoElement>>(84);
                item.AddComponentParameter(85, "Items", GetRepoItems());
                item.AddComponentParameter(86, "Dense", true);
                item.AddComponentParameter(87, "FixedHeader", fixed_header);
                item.AddComponentParameter(88, "FixedFooter", fixed_footer);
                // With both flags true here, the table height is "calc(50vh + 179px)"; an empty
                // string would leave the height to the content.
                item.AddComponentParameter(89, "Height", (fixed_header || fixed_footer) ? "calc(50vh + 179px)" : "");
                item.AddComponentParameter(90, "Style", "overflow-x: auto;");
                item.AddComponentParameter(91, "Elevation", 0);
                item.AddAttribute(92, "ColGroup", (RenderFragment)(cols =>
                {
                    // Six column widths, 39+7+17+17+13+7 = 100%, one per header cell declared
                    // below.
                    cols.AddMarkupContent(93, "<col style=\"width: 39%;\">\n                        <col style=\"width: 7%;\">\n                        <col style=\"width: 17%;\">\n                        <col style=\"width: 17%;\">\n                        <col style=\"width: 13%;\">\n                        <col style=\"width: 7%;\">");
                }));
                item.AddAttribute(94, "HeaderContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudTh>(95);
                    header.AddComponentParameter(96, "Class", "clm-row-small");
                    header.AddAttribute(97, "ChildContent", (RenderFragment)(th => th.AddMarkupContent(98, "Имя")));
                    header.CloseComponent();

                    header.OpenComponent<MudTh>(100);
                    header.AddComponentParameter(101, "Class", "clm-row-small");
                    header.AddAttribute(102, "ChildContent", (RenderFragment)(th => th.AddMarkupContent(103, "Размер")));
                    header.CloseComponent();

                    header.OpenComponent<MudTh>(105);
                    header.AddComponentParameter(106, "Class", "clm-row-small");
                    header.AddAttribute(107, "ChildContent", (RenderFragment)(th => th.AddMarkupContent(108, "Описание")));
                    header.CloseComponent();

                    header.OpenComponent<MudTh>(110);
                    header.AddComponentParameter(111, "Class", "clm-row-small");
                    header.AddAttribute(112, "ChildContent", (RenderFragment)(th => th.AddMarkupContent(113, "Путь")));
                    header.CloseComponent();

                    header.OpenComponent<MudTh>(115);
                    header.AddComponentParameter(116, "Class", "clm-row-small");
                    header.AddAttribute(117, "ChildContent", (RenderFragment)(th => th.AddMarkupContent(118, "Репозиторий")));
                    header.CloseComponent();

                    // The sixth header cell has no text; it heads the column that holds the
                    // per-row download buttons.
                    header.OpenComponent<MudTh>(120);
                    header.AddComponentParameter(121, "Class", "clm-row-small");
                    header.CloseComponent();
                }));
                // For each FileRepoElement the table supplies as context, BuildFileRow writes that
                // item's cells.
                item.AddAttribute(122, "RowTemplate", (RenderFragment<FileRepoElement>)(context => row => BuildFileRow(row, context)));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Writes one table row: name, size formatted by CommonFunc.BytesTo, description, relative
        /// path, repository name and an action cell. Folder entries get a gold background on the
        /// name cell and an empty action cell.
        /// </summary>
        private void BuildFileRow(RenderTreeBuilder row, FileRepoElement context)
        {
            row.OpenComponent<MudTd>(123);
            row.AddComponentParameter(124, "Style", context.IsFolder ? "background-color:gold;" : "");
            row.AddAttribute(125, "ChildContent", (RenderFragment)(td => td.AddContent(126, context.Name)));
            row.CloseComponent();

            row.OpenComponent<MudTd>(128);
            row.AddAttribute(129, "ChildContent", (RenderFragment)(td => td.AddContent(130, CommonFunc.BytesTo(context.FileSize))));
            row.CloseComponent();

            row.OpenComponent<MudTd>(132);
            row.AddAttribute(133, "ChildContent", (RenderFragment)(td => td.AddContent(134, context.Description)));
            row.CloseComponent();

            row.OpenComponent<MudTd>(136);
            row.AddAttribute(137, "ChildContent", (RenderFragment)(td => td.AddContent(138, context.RelativePath)));
            row.CloseComponent();

            row.OpenComponent<MudTd>(140);
            row.AddAttribute(141, "ChildContent", (RenderFragment)(td => td.AddContent(142, context.RepoName)));
            row.CloseComponent();

            row.OpenComponent<MudTd>(144);
            row.AddAttribute(145, "ChildContent", (RenderFragment)(td =>
            {
                // Only files get download buttons; for folders the action cell renders nothing.
                if (!context.IsFolder)
                {
                    td.OpenComponent<MudIconButton>(146);
                    td.AddComponentParameter(147, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>");
                    td.AddComponentParameter(148, "Size", Size.Small);
                    td.AddComponentParameter(149, "Style", "color: #6A1B9A;");
                    td.AddComponentParameter(150, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GetFile(context)));
                    td.CloseComponent();

                    // The second button, shown only when session.Chummy is true, runs GetFileError
                    // for the same entry.
                    if (session.Chummy)
                    {
                        td.OpenComponent<MudIconButton>(151);
                        td.AddComponentParameter(152, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>");
                        td.AddComponentParameter(153, "Size", Size.Small);
                        td.AddComponentParameter(154, "Style", "color: #FF7043;");
                        td.AddComponentParameter(155, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GetFileError(context)));
                        td.CloseComponent();
                    }
                }
            }));
            row.CloseComponent();
        }

        /// <summary>
        /// Compares e.Code, so both the main Enter key and the keypad Enter trigger Refresh("");
        /// any other key is ignored, and the text itself still arrives through ValueChanged.
        /// </summary>
        public async Task OnFindFileKeyDown(KeyboardEventArgs e)
        {
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                Refresh("");
            }
        }

        /// <summary>
        /// Called by the search icon; the filter itself is applied by GetRepoItems when the table
        /// renders.
        /// </summary>
        public async Task FindFile()
        {
            Refresh("");
        }

        /// <summary>
        /// NavigationManager.BaseUri ends with "/", so a base URI ending in "/console-app/" yields
        /// one ending in "/console-app/api/files/". GetFiles uses this address as the listing URL
        /// and the download methods use it as the root.
        /// </summary>
        private string RepoAddress()
        {
            return this.navigator!.BaseUri + "api/files/";
        }

        /// <summary>
        /// The text returned by WriteTextAsync is stored in a local and not used further.
        /// </summary>
        private async Task CopyToClipboard(string text)
        {
            string copiedText = await clipboard!.WriteTextAsync(text);
        }

        /// <summary>
        /// With an empty findFile, returns every entry ordered by Name. Otherwise it keeps names
        /// that contain the text, ignoring case, and then orders them: "rep" keeps "Report.pdf" and
        /// "prep.txt". If files is null, the result is null.
        /// </summary>
        public IEnumerable<FileRepoElement> GetRepoItems()
        {
            return (findFile.Empty())
                    ? files?.OrderBy(f => f.Name)!
                    : files?.Where(f => f.Name.Contains(findFile, StringComparison.InvariantCultureIgnoreCase)).OrderBy(f => f.Name)!;
        }

        /// <summary>
        /// Fetches one repository file into test/DOWNLOAD under CommonData.WebRootPath. It resolves
        /// the folder, builds the file URL, logs it, copies it to the clipboard and passes it to
        /// ConsoleFileRepo.GetFileTo. The tuple that comes back carries a success flag, the saved
        /// file name, the remote and copied sizes, and a message for the failure case.
        /// </summary>
        private async Task GetFile(FileRepoElement file)
        {
            string[] parts = [CommonData.WebRootPath, "test", "DOWNLOAD"];
            var combineResult = await CommonFunc.CreateCombinePath(parts);
            string targetFolder = combineResult.combined;

            // CreateCombinePath signals failure with an empty combined path; its message is shown
            // and no request is made.
            if (string.IsNullOrEmpty(targetFolder))
            {
                Snackbar.Add($"Не удалось найти/создать папку wwwroot/test/DOWNLOAD: {combineResult.message}", Severity.Error);
                return;
            }

            // The URL carries the repository name, the entry's full relative path and its expected
            // size.
            string url = ConsoleFileRepo.GetAddress(RepoAddress(), file.RepoName, file.FullRelativePath, file.FileSize);
            CommonData.ConsoleInfo($"Запрос файла по адресу {url}", LogLevel.Information);

            // The URL goes to the clipboard before the download starts, so it stays available even
            // when the download fails.
            await CopyToClipboard(url);
            (bool, string, string FileName, long RemoteSize, long CopySize, string) result = await ConsoleFileRepo.GetFileTo(url, targetFolder);
            if (result.Item1)
            {
                // Success with unequal sizes is reported as a warning showing both sizes, for
                // example 1 KB copied against 2 KB remote; equal sizes give a success message.
                if (result.CopySize != result.RemoteSize)
                {
                    Snackbar.Add($"Файл получен (Размер: {CommonFunc.BytesTo(result.CopySize)} <> {CommonFunc.BytesTo(result.RemoteSize)}): {result.FileName}", Severity.Warning);
                }
                else
                {
                    Snackbar.Add($"Файл получен (Размер: {CommonFunc.BytesTo(result.CopySize)}): {result.FileName}", Severity.Success);
                }
            }
            else
            {
                Snackbar.Add($"Файл не удалось получить: {result.Item6}", Severity.Error);
            }
        }

        /// <summary>
        /// Follows the same flow as GetFile, but the URL uses the literal name "bebebebebe.txt" in
        /// place of the entry's path while keeping its repository and size. The URL is neither
        /// logged nor copied to the clipboard, and the outcome is reported with the same three
        /// messages.
        /// </summary>
        private async Task GetFileError(FileRepoElement file)
        {
            string[] parts = [CommonData.WebRootPath, "test", "DOWNLOAD"];
            var combinePath = await CommonFunc.CreateCombinePath(parts);
            string targetFolder = combinePath.combined;

            if (string.IsNullOrEmpty(targetFolder))
            {
                Snackbar.Add($"Не удалось найти/создать папку wwwroot/test/DOWNLOAD: {combinePath.message}", Severity.Error);
                return;
            }

            string url = ConsoleFileRepo.GetAddress(RepoAddress(), file.RepoName, "bebebebebe.txt", file.FileSize);

            (bool, string, string FileName, long RemoteSize, long CopySize, string) result = await ConsoleFileRepo.GetFileTo(url, targetFolder);
            if (result.Item1)
            {
                if (result.CopySize != result.RemoteSize)
                {
                    Snackbar.Add($"Файл получен (Размер: {CommonFunc.BytesTo(result.CopySize)} <> {CommonFunc.BytesTo(result.RemoteSize)}): {result.FileName}", Severity.Warning);
                }
                else
                {
                    Snackbar.Add($"Файл получен (Размер: {CommonFunc.BytesTo(result.CopySize)}): {result.FileName}", Severity.Success);
                }
            }
            else
            {
                Snackbar.Add($"Файл не удалось получить: {result.Item6}", Severity.Error);
            }

        }

        /// <summary>
        /// Downloads through the address from ConsoleFileRepo.GetDownloadAddress into the path that
        /// CommonFunc.GetDestinationPath derives from the folder and file name. It uses its own
        /// HttpClient with a 120-second timeout, and any exception, including the timeout, ends up
        /// in the catch as an Error message.
        /// </summary>
        private async Task DownloadFile(FileRepoElement file)
        {
            MultipartFormDataContent? dataContents = null;
            bool success = false;

            string[] parts = [CommonData.WebRootPath, "test", "DOWNLOAD"];
            var combinePath = await CommonFunc.CreateCombinePath(parts);
            string targetPath = combinePath.combined;
            if (string.IsNullOrEmpty(targetPath))
            {
                Snackbar.Add($"Не удалось найти/создать папку wwwroot/test/DOWNLOAD: {combinePath.message}", Severity.Error);
                return;
            }
            targetPath = CommonFunc.GetDestinationPath(targetPath, file.Name);
            string url = ConsoleFileRepo.GetDownloadAddress(RepoAddress(), file.RepoName, file.FullRelativePath);

            // Скопировать в буфер обмена
            await CopyToClipboard(url);
            try
            {
                HttpClient Http = new HttpClient();
                Http.Timeout = TimeSpan.FromSeconds(120);
                // Http2 refers to the same client, so the using block disposes Http when the
                // request finishes.
                using (HttpClient Http2 = Http)
                {
                    Http.DefaultRequestHeaders.Clear();
                    using (HttpResponseMessage resultMessage = await Http.GetAsync(url))
                    {
                        // Результат запроса 
                        var resultCode = resultMessage.StatusCode;
                        string msg = resultCode.ToString() ?? "";
                        // With justSave true, the body is read as MultipartFormDataContent and a
                        // file is then created at targetPath.
                        if (justSave)
                        {
                            #region отладка
                            var contents = await resultMessage.Content.ReadAsAsync<MultipartFormDataContent>();
                            if (contents != null)
                            {
                                dataContents = contents;
                                Snackbar.Add($"Multipart!", Severity.Success);
                                // Each part's disposition name and string value are read into
                                // locals; ".Result" blocks until that part's body has been read.
                                foreach (HttpContent dataContent in dataContents)
                                {
                                    var name = dataContent.Headers.ContentDisposition?.Name;
                                    var value = dataContent.ReadAsStringAsync().Result;
                                }
                            }
                            else
                            {
                                Snackbar.Add($"No multipart", Severity.Error);
                            }
                            #endregion

                            // FileMode.CreateNew throws IOException when targetPath already
                            // exists; the catch below reports it, so an existing file is never
                            // overwritten.
                            using (var newFile = new FileStream(targetPath, FileMode.CreateNew))
                            {
                            }
                            // Success is set only when the file exists after creation, and the
                            // message shows its length on disk.
                            if (File.Exists(targetPath))
                            {
                                success = true;
                                string fLen = CommonFunc.BytesTo((new FileInfo(targetPath)).Length);
                                Snackbar.Add($"Файл получен (Размер: {fLen}): {targetPath}", Severity.Success);
                            }
                        }
                        else
                        {
                            // In the status-only branch, any response counts as success and only
                            // the status code name is shown.
                            success = true;
                            Snackbar.Add($"{msg}", Severity.Normal);
                        }
                    }
                }

                if (!success)
                {
                    Snackbar.Add($"Файл не удалось получить", Severity.Error);
                }
            }
            catch (Exception ex)
            {
                Snackbar.Add($"Error: {ex.Message}", Severity.Error);
            }
            return;
        }

        /// <summary>
        /// Sends a GET to RepoAddress and deserializes the body into files with
        /// CommonSerializeOptions. The status code is not checked. A JSON error is swallowed and
        /// leaves files as it was, while network exceptions propagate to OnInitialized.
        /// </summary>
        private async Task GetFiles()
        {
            string adr = RepoAddress() ?? "";
            HttpRequestMessage request = new(HttpMethod.Get, adr);
            request.Headers.Add("Access-Control-Allow-Origin", "*");

            using (HttpClient Http = new HttpClient())
            {
                HttpResponseMessage response = await Http.SendAsync(request);
                string result = await response.Content.ReadAsStringAsync();
                if (result != null)
                {
                    try
                    {
                        files = System.Text.Json.JsonSerializer.Deserialize<List<FileRepoElement>>(result, CommonSerializeOptions.Get());
                    }
                    catch
                    { }
                }
            }
        }

        /// <summary>
        /// As an async void override, the framework does not wait for this method, so the first
        /// render can happen while files is still null. Refresh("") runs after loading has finished
        /// or failed, and errors from GetFiles are shown as a Snackbar message rather than thrown.
        /// </summary>
        protected override async void OnInitialized()
        {
            // The logger comes from the inherited loggerFactory with the TaskLauncher category; if
            // loggerFactory is null, logger is set to null.
            logger = loggerFactory?.CreateLogger<TaskLauncher>();

            try
            {
                await GetFiles();
            }
            catch (Exception ex)
            {
                Snackbar.Add($"Error: {ex.Message}", Severity.Error);
            }
            Refresh("");
        }
    }
}
