/*
 * Lets the user pick a Windows repository for the selected launcher package through an
 * autocomplete. The search lists only repositories that are in use and not removed, and offers
 * nothing when the component is read-only. When the user picks one, it is written straight into
 * the package, a warning appears if that repository is disabled, and the parent is notified.
 */
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.RepoSettings;
using Welletec.GARVANEX.WinRepo;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    public partial class WinRepoSelect
    {
        private const string RepoStateIcon = "<path d=\"M11 21h-1l1-7H7.5c-.58 0-.57-.32-.38-.66.19-.34.05-.08.07-.12C8.48 10.94 10.42 7.54 13 3h1l-1 7h3.5c.49 0 .56.33.47.51l-.07.15C12.96 17.55 11 21 11 21z\"/>";

        [Inject] private IConfiguration mainConfig { get; set; } = null!;
        [Inject] private LinRepositoryService linRepoSrv { get; set; } = null!;
        [Inject] private WinRepositoryService winRepoSrv { get; set; } = null!;
        [Inject] private IDialogService DialogService { get; set; } = null!;

        [Parameter]
        public LauncherPackage? selData { get; set; }

        [Parameter]
        public bool? RepoReadOnly { get; set; }

        [Parameter]
        public EventCallback OnSelectRepo { get; set; }

        bool ReposOpened { get; set; } = false;

        private MudAutocomplete<WinRepository>? repos;
        /// <summary>
        /// Reads and writes go through selData, so the parent's package object itself changes. With
        /// no package, reads give null and writes are ignored.
        /// </summary>
        private WindowsRepo? winRepo
        {
            get => selData?.winRepo;
            set { if (selData != null) selData.winRepo = value; }
        }
        protected override async void OnInitialized()
        {
            Refresh();
            await base.OnInitializedAsync();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            Refresh();
        }
        /// <summary>
        /// Green only when the repository exists, Enabled is exactly true (null counts as off), Use
        /// is set and it is not removed. Every other case is red.
        /// </summary>
        Color GetRepoColor(Repository repo) => repo != null && repo.Enabled == true && repo.Use && !repo.Removed 
            ? Color.Success 
            : Color.Error;


        /// <summary>
        /// Matching ignores case, so "prod" finds "Production". Returns null when read-only or no
        /// repository map is loaded.
        /// </summary>
        private async Task<IEnumerable<WindowsRepo>?> SearchWindowsRepo(string? value, CancellationToken token)
        {
            if (RepoReadOnly != true && winRepoSrv != null && winRepoSrv.Repos != null)
            {
                await Task.Delay(5);
                // if text is null or empty, show complete list
                if (string.IsNullOrEmpty(value))
                    return winRepoSrv.Repos.Values.Where(r => r.Use&& !r.Removed);
                return winRepoSrv.Repos.Values.Where(r => r.Use && !r.Removed && r.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
            }
            return null;
        }
        private async Task SelectWindowsRepo(WindowsRepo? selectRepo)
        {
            winRepo= selectRepo;
            await RefreshAsync();
            // Only an explicit false warns. A null Enabled passes silently.
            if (winRepo != null && winRepo.Enabled == false)
                Snackbar.Add("Выбранный репозиторий недоступен", Severity.Warning);
            // The parent is notified only after the package already holds the new repository.
            if (OnSelectRepo.HasDelegate)
            {
                await OnSelectRepo.InvokeAsync();
            }
            Refresh();
        }
    }
}
