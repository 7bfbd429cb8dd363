/*
 * Describes a downloadable package file with its version, size, stability flag and local path;
 * Version, ProductCode, Source and DisplayName are marked JsonIgnore and stay out of JSON.
 */
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.Common;

public class DownloadPackage
{

    public string FileName { get; set; } = string.Empty;
    public string RelativeFileName { get; set; } = string.Empty;
    public string Desc { get; set; } = string.Empty;
    public string LocalPath { get; set; } = string.Empty;

    public string VersionString { get; set; } = string.Empty;

    [JsonIgnore]
    public System.Version Version
    {
        get
        {
            // Parsed on every read; System.Version throws for an empty or malformed VersionString.
            return new System.Version(VersionString);
        }
    }

    public string Extension
    {
        get
        {
            if (string.IsNullOrEmpty(FileName))
                return string.Empty;
            string extension = Path.GetExtension(FileName);
            // Example: "Setup.MSI" gives ".MSI" and then "msi", while "name." gives "." and so an
            // empty result.
            if (extension.Length < 2)
                return string.Empty;
            return extension[1..].ToLower() ;
        }
    }
    
    public static string Slash = Environment.OSVersion.Platform == PlatformID.Win32NT ? "\\" : "/";

    [JsonConstructor]
    public DownloadPackage()
    {

    }

    public DownloadPackage(string fileName, string localPath, string version, string desc, bool stable, long fileSize)
    {
        RelativeFileName = fileName;
        // The argument is kept whole as RelativeFileName, and only its last segment, split on the
        // platform separator, becomes FileName.
        FileName = CommonFunc.LastSegment(fileName, Slash);
        VersionString = version;
        LocalPath = localPath;
        FileSize = fileSize;
        Stable = stable;
        Desc = desc;
    }

    public long FileSize { get; set; }

    public bool Stable { get; set; }


    [JsonIgnore]
    public string ProductCode { get; set; } = string.Empty;

    [JsonIgnore]
    public DownloadSource Source { get; set; }

    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            if (!FileName.Empty())
                return FileName;
            return Desc;
        }
    }
}
