/*
 * Blazor page at /console/repository/repo_utility that lists software entries held in a SoftList
 * and lets the user add, edit, delete, download and update them. Add and edit open
 * DownloadSoftDialog and apply the Soft it returns, and each successful list change is followed by
 * RemakeJson and a Refresh. Files sit under the web root's download folder, and downloads of
 * stable entries read from its stable subfolder. A download is streamed to the browser through a
 * JavaScript function while a DowloadProcess entry marks it as running.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.WinRepo;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using MudBlazor;
using System.IO;

namespace Welletec.GARVANEX.Console.Components
{
    [Route("/console/repository/repo_utility")]
    public partial class DownloadSoft : ComponentPlus
    {
        /// <summary>
        /// Breadcrumb trail: an icon-only home link, a link back to the repository page, and a
        /// disabled item for the current page.
        /// </summary>
        private List<BreadcrumbItem> _items = new List<BreadcrumbItem>()
        {
            new BreadcrumbItem("", "#", false, "i-xl i-home-2"),
            new BreadcrumbItem("Настройка репозиториев", href: "/console/repository", icon: null),
            new BreadcrumbItem("Внутреннее хранилище", href: null, disabled: true)
        };

        [Inject]
        private IDialogService DialogService { get; set; } = null;
        [Inject]
        private IJSRuntime js { get; set; } = null;
        /// <summary>
        /// One list shared by every handler below; its soft collection may be null, so adds and
        /// removes go through the null-conditional operator.
        /// </summary>
        private SoftList softList = new SoftList(false, false);

        private bool downloadProcessing { get; set; } = false;
        /// <summary>
        /// Downloads in progress; an entry lives from the start of Load until the stream has been
        /// handed off or an error has been shown.
        /// </summary>
        private List<DowloadProcess> downloads = new List<DowloadProcess>();

        public class DowloadProcess
        {
            public string FileName { get; set; } = "";
            public string Version { get; set; } = "";
            public DowloadProcess(string fileName,string version)
            {
                FileName = fileName;
                Version = version;
            }
        }

        /// <summary>
        /// Editing is allowed in the development workspace or for a Chummy session; otherwise a
        /// Ruler user may add (sft is null) or change only entries whose Stable flag is false.
        /// </summary>
        private bool EditAllow(Soft? sft = null)
        {
            return workSpace.IsDevelopment || session.Chummy || (session.user.Ruler && (sft == null || (sft != null && !sft.Stable)));
        }

        private async Task EditSoft(Soft updatedSoft)
        {
            var parameters = new DialogParameters();
            parameters.Add("updatedSoft", updatedSoft);
            var options = new DialogOptions
            {
                CloseButton = true,
                MaxWidth = MaxWidth.ExtraLarge,
                NoHeader = false,
            };
            var dialog = await DialogService.ShowAsync<DownloadSoftDialog>("Изменить", parameters, options);
            DialogResult result = await dialog.Result;
            if (result != null)
            {
                if (!result.Canceled)
                {
                    if (result.Data is Soft newData)
                    {
                        // If the edit changed the file's relative name (case-insensitive), the
                        // file at the old path is deleted so it is not left orphaned.
                        if (!updatedSoft.FullRelativeName.Equals(newData.FullRelativeName,StringComparison.InvariantCultureIgnoreCase))
                        {
                            var filePath = Path.Combine(CommonData.WebRootPath, "download", updatedSoft.FullRelativeName);
                            await CommonFunc.DeleteFileAsync(filePath);
                        }
                        // Copies the new values into the existing object, so the instance already
                        // held in softList.soft is updated without being replaced.
                        updatedSoft.Copy(newData);
                        await softList.RemakeJson("DownloadSoft.razor.EditSoft");
                    }
                    Refresh();
                }
            }
        }

        private async Task DeleteSoft(Soft deleteSoft)
        {
            var filePath = Path.Combine(CommonData.WebRootPath, "download", deleteSoft.FullRelativeName);
            var result = await CommonFunc.DeleteFileAsync(filePath);
            if (result.Item1)
            {
                softList.soft?.Remove(deleteSoft);
                await softList.RemakeJson("DownloadSoft.razor.DeleteSoft "+ deleteSoft.FileName);
            }
            else if (result.Item2 != null)
            {
                var err = result.Item2;
                if (workSpace.IsProduction)
                {
                    // filePath is replaced first, because the later replacements would change its
                    // substrings and it would then no longer match.
                    err = err.Replace(filePath, "%filepath%",StringComparison.InvariantCultureIgnoreCase);
                    err = err.Replace("wwwroot", "%webrootpath%");
                    err = err.Replace("download", "%dwn_path%");
                    err = err.Replace("stable", "%stb_path%");
                    err = err.Replace(CommonData.RootPath, "%rootpath%", StringComparison.InvariantCultureIgnoreCase);
                }
                Snackbar.Add("Не удается удалить файл" + err, Severity.Error);
            }
            Refresh();
        }

        private async Task AddSoft()
        {
            var parameters = new DialogParameters();
            parameters.Add("updatedSoft", null);
            var options = new DialogOptions
            {
                CloseButton = true,
                MaxWidth = MaxWidth.ExtraLarge,
                NoHeader = false,
            };
            var dialog = await DialogService.ShowAsync<DownloadSoftDialog>("Добавить", parameters, options);
            DialogResult result = await dialog.Result;
            if (result != null)
            {
                if (!result.Canceled)
                {
                    if (result.Data is Soft newSoft)
                    {
                        // If softList.soft is null, the new entry is not stored, but RemakeJson
                        // still runs.
                        softList.soft?.Add(newSoft);
                        await softList.RemakeJson("DownloadSoft.razor.AddSoft");
                        Refresh();
                    }
                }
            }
        }

        protected override async Task OnInitializedAsync()
        {
            Refresh();
        }

        private async Task Load(string fileName,string version, bool stable)
        {
            var process = new DowloadProcess(fileName, version);
            // The process is registered and the page re-rendered before any file work, so the
            // download shows as running at once.
            downloads.Add(process);
            await RefreshAsync();
            var filePath = Path.Combine(CommonData.WebRootPath, "download", fileName);
            if (stable) 
            {
                filePath = Path.Combine(CommonData.WebRootPath, "download","stable", fileName);
            }
        if (System.IO.File.Exists(filePath))
            {
                try
                {
                    using (var fileStream = System.IO.File.OpenRead(filePath))
                    {
                        try
                        {
                            // With leaveOpen false, disposing the reference also disposes the file
                            // stream.
                            using var streamRef = new DotNetStreamReference(fileStream, leaveOpen: false);
                            // Cutting the last 6 characters keeps the dot: "pkg.altrpm" (10 chars)
                            // becomes "pkg." plus "rpm", giving "pkg.rpm". Only the name shown to
                            // the browser changes, not the path that was read.
                            if (fileName.EndsWith(".altrpm", StringComparison.OrdinalIgnoreCase)) fileName = fileName.Substring(0, fileName.Length - 6) + "rpm";
                            await js.InvokeVoidAsyncIgnoreErrors("downloadFileFromStream", fileName, streamRef);
                        }
                        catch (Exception ex)
                        {
                            Snackbar.Add("Ошибка: " + ex.Message, Severity.Error);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Snackbar.Add("Ошибка: " + ex.Message, Severity.Error);
                }
            }
            else
            {
                Snackbar.Add("Файл не найден: " + filePath);
            }
            // Both exception handlers only show a message, so this removal runs whether the
            // download succeeded, failed or the file was missing.
            downloads.Remove(process);
            Refresh("", false);
        }

        private async Task UpdateSoft()
        {
            // Item1 tells whether updates were found, Item2 holds success messages and Item3 holds
            // error messages; each message becomes its own snackbar.
            var ret = await softList.Update();
            ret.Item2.ForEach(good => Snackbar.Add(good, Severity.Success));
            ret.Item3.ForEach(err => Snackbar.Add(err, Severity.Error));
            if (ret.Item1)
            {
                Snackbar.Add("Обновления найдены и применены", Severity.Info);
            }
            else
            {                
                Snackbar.Add("Обновления не найдены", Severity.Info);
            }
            Refresh();
        }
    }
}
