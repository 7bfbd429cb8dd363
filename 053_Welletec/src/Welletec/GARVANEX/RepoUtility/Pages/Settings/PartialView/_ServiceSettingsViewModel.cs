using Microsoft.AspNetCore.Http;
using Welletec.GARVANEX.RepoUtility.Models;

namespace Welletec.GARVANEX.RepoUtility.Pages.Settings.PartialView
{
    public enum YesNo
    {
        No,
        Yes
    }

    /// <summary>The service settings form of the Settings page (view "setting"), filled from ServiceSettings.</summary>
    public class _ServiceSettingsViewModel
    {
        public string UploadPath { get; set; } = string.Empty;
        public string ExpireTimeSpan { get; set; } = string.Empty;
        public YesNo UseCORS { get; set; }
        public YesNo UseHttps { get; set; }
        public int HttpPort { get; set; }
        public int HttpsPort { get; set; }
        public string CertPass { get; set; } = string.Empty;
        public IFormFile? FileCerteficate { get; set; }
        public bool FileCerteficateDelete { get; set; }
        public IFormFile? FileCerteficateKey { get; set; }
        public bool FileCerteficateKeyDelete { get; set; }

        public _ServiceSettingsViewModel() { }

        public _ServiceSettingsViewModel(ServiceSettings settings)
        {
            UploadPath = settings.UploadPath;
            ExpireTimeSpan = settings.ExpireTimeSpan;
            UseCORS = settings.IsUseCORS ? YesNo.Yes : YesNo.No;
            UseHttps = settings.IsUseHTTPS ? YesNo.Yes : YesNo.No;
            HttpPort = int.TryParse(settings.PortHTTP, out var http) ? http : 0;
            HttpsPort = int.TryParse(settings.PortHTTPS, out var https) ? https : 0;
            CertPass = settings.CertFilePass;
        }
    }
}
