/*
 * Describes one stored installer item, such as an MSI or an MSP, together with a JSON file written
 * beside it. Properties marked JsonIgnore live only at runtime: the tree links (Owner, Children),
 * repository data and installed ids. Archiving is recorded both as a .archive marker file in
 * FileDirectory and as the IsArchive flag in the JSON file. Helpers build display names, write and
 * read the JSON, make a shallow clone and compare items field by field.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.Common;

public class StorageItem
{
    #region Общие свойства
    public string Name { get; set; } = "";
    public StorageItemType Type { get; set; }
    public VersionInfo? Version { get; set; }
    public string FilePath { get; set; } = "";
    public string FileDirectory { get; set; } = "";
    public string ShareFilePath { get; set; } = "";
    public Guid ProductCode { get; set; }
    public Guid UpgradeCode { get; set; }
    public Guid PackageCode { get; set; }
    public string PackageName { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public Guid PatchCode { get; set; }
    public Guid TargetProductCode { get; set; }
    public Guid UpgradeProductCode { get; set; }
    public VersionInfo? TargetVersion { get; set; }
    public bool IsX64 { get; set; }
    public bool IsArchive { get; set; }
    public bool IsPackage { get; set; }
    public bool AutoInstall { get; set; }
    public DateTime? AutoInstallDate { get; set; }
    public bool AutoUpdate { get; set; }

    // перенесено из репозитория
    [JsonIgnore]
    public int RepoID { get; set; }
    [JsonIgnore]
    public int SubRepoID { get; set; }
    [JsonIgnore]
    public string RepoName { get; set; } = "";
    [JsonIgnore]
    public string SubRepoName { get; set; } = "";
    [JsonIgnore]
    public string SubRepoUNC { get; set; } = "";
    /// <summary>
    /// Scenarios is saved to JSON with the item, unlike Children, which is runtime-only.
    /// </summary>
    public ObservableCollection<StorageItem> Scenarios { get; set; } = new();
    [JsonIgnore]
    public ObservableCollection<StorageItem> Children { get; set; } = new();
    [JsonIgnore]
    public Installers Installer { get; set; } = Installers.Unknown;
    [JsonIgnore]
    public StorageItem? Owner { get; set; }
    /// <summary>
    /// An item is a root exactly when it has no Owner.
    /// </summary>
    [JsonIgnore]
    public bool IsRoot => Owner == null;
    public string Arguments { get; set; } = "";
    [JsonIgnore]
    public bool QuietUninstall { get; set; }
    public int IsWelletecProduct { get; set; }
    [JsonIgnore]
    public int[] InstalledIds { get; set; } = new int[0];
    [JsonIgnore]
    public long[] InstalledHashes { get; set; } = new long[0];
    [JsonIgnore]
    public bool OneProductCodeForMultipleMajorMinor { get; set; }
    [JsonIgnore]
    public bool OneProductCodeForIsX64 { get; set; }
    [JsonIgnore]
    public bool ManyLang { get; set; }
    [JsonIgnore]
    public int Language { get; set; }
    [JsonIgnore]
    public int InstalledId { get; set; }
    [JsonIgnore]
    public long InstalledHash { get; set; } = 0;
    [JsonIgnore]
    public bool HasPatches { get; set; }
    #endregion

    [JsonConstructor]
    public StorageItem()
    {
    }

    #region Реализация StorageItem
    // попытка сделать файл .archive
    public bool MoveToArchive(out string errorMessage)
    {
        // Writes a marker file named .archive containing A into FileDirectory, sets IsArchive,
        // then rewrites the JSON file. Any exception, including one from writing the JSON file,
        // returns false with the message and stack trace. In that case IsArchive may already be
        // true and the marker may already exist.
        errorMessage = string.Empty;
        try
        {
            File.WriteAllText(Path.Combine(FileDirectory, ".archive"), "A");
            IsArchive = true;
            this.ToJsonFile();
        }
        catch (Exception e)
        {
            errorMessage = $"StorageItem.MoveToArchive error: {e.Message} \nCommand: File.WriteAllText({Path.Combine(FileDirectory, ".archive")},{"A"}) \n {e.StackTrace}";
            return false;
        }
        return true;
    }

    public bool RemoveMoveFromArchive(out string errorMessage)
    {
        // Reverse of MoveToArchive: deletes the marker and rewrites the JSON file with IsArchive
        // false. File.Delete does not treat an already missing marker as an error.
        errorMessage = string.Empty;
        try
        {
            File.Delete(Path.Combine(FileDirectory, ".archive"));
            IsArchive = false;
            this.ToJsonFile();
        }
        catch (Exception e)
        {
            errorMessage = $"StorageItem.MoveToArchive error: {e.Message} \nCommand: File.Delete({Path.Combine(FileDirectory, ".archive")}) \n {e.StackTrace}";
            return false;
        }
        return true;
    }

    /// <summary>
    /// MsiName appends v. and the version only when Version is set. MspName shows the target and
    /// new versions, using ?? for either one that is missing.
    /// </summary>
    public string MsiName() => Name + (Version is null ? "" : " v." + Version?.ToString());
    public string MspName() => $"{Name}(v.{TargetVersion?.ToString() ?? "??"} -> {Version?.ToString() ?? "??"})";
    public string InstalledProductName()
    {
        // Uses only Major and Minor. With OneProductCodeForMultipleMajorMinor the minor becomes x,
        // ManyLang adds the language name from CommonFunc.LangName, and the architecture suffix
        // comes last.
        var suffix = Version == null ? "" : $" v.{Version.Major}.{(OneProductCodeForMultipleMajorMinor ? "x" : Version.Minor.ToString())}{(ManyLang ? " " + CommonFunc.LangName(Language) : "")}{СonsideIsX64}";
        return Name + suffix;
    }
    /// <summary>
    /// Applies only when OneProductCodeForIsX64 is set. A 64-bit item gets (x64) unless Name
    /// already contains x64 or 64bit; a 32-bit item gets (x32) unless Name contains x32 or 32bit.
    /// Both checks ignore case.
    /// </summary>
    private string СonsideIsX64 => OneProductCodeForIsX64 ? (IsX64 ? (Name.Contains("x64", StringComparison.InvariantCultureIgnoreCase) ||
        Name.Contains("64bit", StringComparison.InvariantCultureIgnoreCase) ? "" : "(x64)") : (Name.Contains("x32", StringComparison.InvariantCultureIgnoreCase) ||
        Name.Contains("32bit", StringComparison.InvariantCultureIgnoreCase) ? "" : "(x32)")) : "";

    /// <summary>
    /// The JSON file takes FilePath's name with the extension replaced by .json; for example,
    /// .../Setup.msi gives Setup.json. It goes into DestDirPath or else FileDirectory, and that
    /// folder is created if missing. If serialization fails, ToJsonString returns an empty string
    /// and an empty file is written.
    /// </summary>
    public string ToJsonFile(string? DestDirPath = null)
    {
        string dirPath = DestDirPath ?? this.FileDirectory;
        if (!Directory.Exists(dirPath))
            Directory.CreateDirectory(dirPath);

        string name = Path.GetFileNameWithoutExtension(this.FilePath) + ".json";
        string fullPath = Path.Combine(dirPath, name);

        File.WriteAllText(fullPath, this.ToJsonString());

        return fullPath;
    }

    /// <summary>
    /// Does not use the current instance. A missing file gives null. Read errors are not caught
    /// here; malformed JSON is handled by FromJsonString.
    /// </summary>
    public StorageItem? FromJsonFile(string SourceFilePath)
    {
        StorageItem? storageItem = null;
        if (File.Exists(SourceFilePath))
        {
            string json = File.ReadAllText(SourceFilePath);
            storageItem = FromJsonString(json);
        }

        return storageItem;
    }

    public string ToJsonString()
    {
        try
        {
            return System.Text.Json.JsonSerializer.Serialize(this, CommonSerializeOptions.Get());
        }
        catch (Exception ex)
        {
            var errMessage = ex.Message;
        }
        return string.Empty;
    }

    /// <summary>
    /// Malformed JSON gives null. So does an MSI with an empty ProductCode or an MSP with an empty
    /// TargetProductCode, so such items are never loaded.
    /// </summary>
    public StorageItem? FromJsonString(string jsonString)
    {
        try
        {
            var si = System.Text.Json.JsonSerializer.Deserialize<StorageItem>(jsonString, CommonSerializeOptions.Get());
            if (si != null && ((si.Type == StorageItemType.MSI && si.ProductCode.Equals(Guid.Empty)) || (si.Type == StorageItemType.MSP && si.TargetProductCode.Equals(Guid.Empty))))
                return null;

            return si;
        }
        catch (Exception ex)
        {
            var errMessage = ex.Message;
        }
        return null;
    }

    /// <summary>
    /// Shows only the file name part of ShareFilePath.
    /// </summary>
    public override string ToString() => Path.GetFileName(this.ShareFilePath);

    /// <summary>
    /// Shallow copy of the listed properties only: Children, Scenarios, Owner and Version refer to
    /// the same objects as the source. Properties not listed, such as RepoID, the installed ids or
    /// Arguments, stay at their defaults.
    /// </summary>
    public StorageItem Clone()
    {
        return new StorageItem
        {
            Type = Type,
            Name = Name,
            Version = Version,
            FilePath = FilePath,
            FileDirectory = FileDirectory,
            ShareFilePath = ShareFilePath,
            ProductCode = ProductCode,
            UpgradeCode = UpgradeCode,
            PackageCode = PackageCode,
            PackageName = PackageName,
            Description = Description,
            PatchCode = PatchCode,
            TargetProductCode = TargetProductCode,
            TargetVersion = TargetVersion,
            IsArchive = IsArchive,
            Children = Children,
            Scenarios = Scenarios,
            Owner = Owner,
            IsX64 = IsX64,
            AutoInstall = AutoInstall,
            AutoUpdate = AutoUpdate,
            SubRepoID = SubRepoID
        };
    }

    /// <summary>
    /// Compares root status, type, name, paths, codes, flags, TargetVersion and RepoID. Version is
    /// compared with Equals, and two null versions count as equal. The collections, Owner,
    /// PatchCode, Arguments and the auto-install fields are not compared.
    /// </summary>
    public bool Equals(StorageItem? other)
    {
        if (other == null)
            return false;

        return (IsRoot == other.IsRoot && Type == other.Type && Name == other.Name &&
          ((Version is null && other.Version is null) || ((Version != null) && Version.Equals(other.Version))) &&
          IsX64 == other.IsX64 && IsArchive == other.IsArchive && FileDirectory == other.FileDirectory && FilePath == other.FilePath &&
          UpgradeCode == other.UpgradeCode && PackageCode == other.PackageCode && ProductCode == other.ProductCode &&
          PackageName == other.PackageName && Description == other.Description &&
          TargetProductCode == other.TargetProductCode && IsWelletecProduct == other.IsWelletecProduct && TargetVersion == other.TargetVersion && ShareFilePath == other.ShareFilePath
          && RepoID == other.RepoID);
    }
    #endregion
}
