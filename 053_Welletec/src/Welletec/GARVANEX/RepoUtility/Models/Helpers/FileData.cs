namespace Welletec.GARVANEX.RepoUtility.Models.Helpers
{
    /// <summary>What /apiFileLoad was told about an uploaded file (kept in FileData.json of an upload).</summary>
    public class FileData
    {
        public string fileName { get; set; } = string.Empty;
        public string packageName { get; set; } = string.Empty;
        public string parentPath { get; set; } = string.Empty;
        public string webPath { get; set; } = string.Empty;
        public string description { get; set; } = string.Empty;
        public bool isPackage { get; set; }
        public bool isCheck { get; set; }
        public bool AutoInstall { get; set; }
        public bool AutoUpdate { get; set; }

        public static FileData Empty() => new();
    }
}
