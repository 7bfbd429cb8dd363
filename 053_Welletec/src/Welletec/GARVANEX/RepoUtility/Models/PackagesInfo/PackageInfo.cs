/*
 * Serializable descriptions of a package and the files it contains. Sizes are in bytes, and each
 * has a display form computed by RUCommonFunc.SizeToHuman that is left out of JSON. Dates default
 * to DateTime.MinValue until they are set.
 */
using System.Text.Json.Serialization;
using Welletec.GARVANEX.RepoUtility.StaticClasses;

namespace Welletec.GARVANEX.RepoUtility.Models.PackagesInfo
{
    [Serializable]
    public class PackageInfo
    {
        public string Name { get; set; } = string.Empty;
        public ulong FullSize { get; set; }
        /// <summary>
        /// Recomputed from FullSize on every read and never stored.
        /// </summary>
        [JsonIgnore]
        public string SizeHuman { get => RUCommonFunc.SizeToHuman( FullSize ); }
        public string PackagePath { get; set; } = string.Empty;
        public DateTime CreateDate { get; set; } = DateTime.MinValue;
        public DateTime ChangeDate { get; set; } = DateTime.MinValue;
        public List<PackageFileInfo> Files { get; set; } = new();

        [JsonConstructor]
        public PackageInfo()
        {
        }
    }

    [Serializable]
    public class PackageFileInfo
    {
        public string Name { get; set; } = string.Empty;
        public ulong FileSize { get; set; }
        [JsonIgnore]
        public string SizeHuman { get => RUCommonFunc.SizeToHuman( FileSize ); }

        public string LocalName { get; set; } = string.Empty;
    }
}
