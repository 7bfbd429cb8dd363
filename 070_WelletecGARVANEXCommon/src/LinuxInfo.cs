/*
 * Holds the distribution details that ReadLinuxInfo detects. IsInit becomes true once a package
 * manager has been chosen.
 */
namespace Welletec.GARVANEX.Common
{
    public class LinuxInfo
    {
        public bool IsInit { get; set; } = false;
        public string OSName { get; set; } = string.Empty;
        public string OSVersion { get; set; } = string.Empty;
        public string OSFamily { get; set; } = string.Empty;
        public string PackageManager { get; set; } = string.Empty;
        public string PackageExtension { get; set; } = string.Empty;
    }
}
