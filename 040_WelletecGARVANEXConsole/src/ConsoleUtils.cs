// Small helpers of the console's pages: placeholders, platform icons, file sizes and the confirmation dialog.
using MudBlazor;
using Welletec.GARVANEX.Console.Components;

namespace Welletec.GARVANEX.Console
{
    public static class ConsoleUtils
    {
        /// <summary>Placeholder of a picker: the prompt while it can be edited, else the chosen item's description (emptyText when none).</summary>
        public static string GetPlaceholder(bool? locked, string prompt, string? description, string emptyText = "")
        {
            if (locked == true) return string.IsNullOrEmpty(description) ? emptyText : description;
            return string.IsNullOrEmpty(description) ? prompt : description;
        }

        public static string GetPlatformIcon(PlatformID? platform)
            => platform == PlatformID.Unix ? Icons.Custom.Brands.Linux : Icons.Custom.Brands.Microsoft;

        public static string GetFileSize(long bytes)
        {
            string[] units = { "Б", "КБ", "МБ", "ГБ", "ТБ" };
            double size = bytes;
            int unit = 0;
            while (size >= 1024 && unit < units.Length - 1) { size /= 1024; unit++; }
            return unit == 0 ? $"{bytes} {units[0]}" : $"{size:0.##} {units[unit]}";
        }

        /// <summary>Shows ConfirmDialog; true when the user pressed the OK button.</summary>
        public static async Task<bool> Confirm(IDialogService dialogService, string title, string text, string okText, string cancelText, Color color)
        {
            var parameters = new DialogParameters
            {
                { nameof(ConfirmDialog.ContentText), text },
                { nameof(ConfirmDialog.OKButtonText), okText },
                { nameof(ConfirmDialog.CancelButtonText), cancelText },
                { nameof(ConfirmDialog.Color), color }
            };
            var dialog = await dialogService.ShowAsync<ConfirmDialog>(title, parameters);
            var result = await dialog.Result;
            return result is { Canceled: false };
        }
    }
}
