/*
 * Describes one package or script held in a repository folder and saves it as a JSON file next to
 * its source file. Archive state is kept in two places: an .archive marker file in FileDirectory
 * and the IsArchive flag. Both archive methods update the marker first, then the flag, then
 * rewrite the JSON. Loading goes from FromJsonFile through FromJsonString, which rejects installer
 * records that lack their identifying code. JsonIgnore properties (the owner link, children and
 * repository fields) are left out of the JSON and must be set again after loading.
 */
using Welletec.GARVANEX.Common;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.WinRepo.Storage.Item
{
    /// <summary>
    /// Kinds of stored item; each member carries a Description attribute text.
    /// </summary>
    public enum StorageItemType
    {
        [Description("Дистрибутив")] MSI,
        [Description("Обновление")] MSP,
        [Description("Скрипт PowerShell")] PS1,
        [Description("Скрипт VB")] VBS,
        [Description("Скрипт Bash")] SH,
        [Description("Выполняемый файл")] EXE,
        [Description("Сценарий установки")] SCN,
        [Description("Трансформ установки")] MST,
        [Description("Файл реестра Windows")] REG,
        [Description("Пустой элемент")] EMPTY
    }

    public class StorageItem
 {
  public StorageItemType Type { get; set; }

  public string Name { get; set; } = "";

  public VersionInfo? Version { get; set; }
  public string FilePath { get; set; } = "";
  public string FileDirectory { get; set; } = "";

  public string ShareFilePath { get; set; } = "";

  public Guid ProductCode { get; set; }
  public Guid UpgradeCode { get; set; }
  public Guid PackageCode { get; set; }
  public Guid PatchCode { get; set; }
  public Guid TargetProductCode { get; set; }
  public Guid UpgradeProductCode { get; set; }

  public VersionInfo? TargetVersion { get; set; }

  public bool IsArchive { get; set; } = false;

  public bool IsX64 { get; set; } = false;

  /// <summary>
  /// RepoID and RepoName are not written to JSON, so a loaded item has 0 and an empty name until
  /// they are assigned.
  /// </summary>
  [JsonIgnore] public int RepoID { get; set; } = 0;

  [JsonIgnore] public string RepoName { get; set; } = "";

  /// <summary>
  /// Unlike Children, Scenarios is serialized, so nested scenario items travel inside the parent's
  /// JSON.
  /// </summary>
  public ObservableCollection<StorageItem> Scenarios { get; set; } = new ObservableCollection<StorageItem>();

  [JsonIgnore] public ObservableCollection<StorageItem> Children { get; set; } = new ObservableCollection<StorageItem>();

  public string Arguments { get; set; } = "";
        
  public int IsWelletecProduct { get; set; } = 0;
  [JsonIgnore] public StorageItem? Owner { get; set; } = null;

       /// <summary>
       /// Owner is not serialized, so every item fresh from JSON reports itself as root.
       /// </summary>
       [JsonIgnore] public bool IsRoot => Owner == null;

  [JsonConstructor] public StorageItem()
  {
  }

   /// <summary>
   /// Returns false with a message holding the exception text and stack trace instead of throwing.
   /// </summary>
   public bool MoveToArchive(out string errorMessage)
   {
    errorMessage = string.Empty;
    try
    {
     File.WriteAllText(Path.Combine(FileDirectory, ".archive"), "A");
     IsArchive = true;
     ToJsonFile();
     return true;
    }catch (Exception e)
    {
     errorMessage = $"StorageItem.MoveToArchive error: {e.Message} \nCommand: File.WriteAllText({Path.Combine(FileDirectory, ".archive")},{"A"}) \n {e.StackTrace}";
     return false;
    }
   }

   public bool RemoveMoveFromArchive(out string errorMessage)
   {
    errorMessage = string.Empty;
    try
    {
     // File.Delete does not throw when the marker file is absent, so this succeeds on a
     // non-archived item as long as the directory exists.
     File.Delete(Path.Combine(FileDirectory, ".archive"));
     IsArchive = false;
     ToJsonFile();
     return true;
    }catch (Exception e)
    {
     errorMessage = $"StorageItem.MoveToArchive error: {e.Message} \nCommand: File.Delete({Path.Combine(FileDirectory, ".archive")}) \n {e.StackTrace}";
     return false;
    }
   }

  public string MsiName() => Name + (Version == null ? "" : " v." + Version?.ToString());

  /// <summary>
  /// Null versions print as ??, so a patch with neither version set gives Name(v.?? -&gt; ??).
  /// </summary>
  public string MspName() => $"{Name}(v.{TargetVersion ?? (object)"??"} -> {Version ?? (object)"??"})";

  /// <summary>
  /// Builds the same text as MsiName.
  /// </summary>
  public string InstalledProductName() => Name + (Version == null ? "" : " v." + Version?.ToString());

  public string ToJsonFile(string? DestDirPath = null)
  {
   string dirPath = DestDirPath ?? FileDirectory;
   if (!Directory.Exists(dirPath)) Directory.CreateDirectory(dirPath);
   // The JSON name follows FilePath, not Name: FilePath setup.msi with FileDirectory D writes
   // D\setup.json and overwrites any earlier copy.
   string jsonFileName = Path.GetFileNameWithoutExtension(FilePath) + ".json";
   string jsonFilePath = Path.Combine(dirPath, jsonFileName);

   File.WriteAllText(jsonFilePath, ToJsonString());

   return jsonFilePath;
  }

  /// <summary>
  /// Reads no state of this instance; a missing file yields null rather than an exception.
  /// </summary>
  public StorageItem? FromJsonFile(string SourceFilePath)
  {
   if (File.Exists(SourceFilePath))
   {
    string jsonString = File.ReadAllText(SourceFilePath);
    return FromJsonString(jsonString);
   }

   return null;
  }

  public string ToJsonString()
  {
   try
   {
    // Any serialization exception is swallowed and an empty string is returned.
    return JsonSerializer.Serialize(this, CommonSerializeOptions.Get());
   }
   catch (Exception)
   {
   }

   return string.Empty;
  }

  public StorageItem? FromJsonString(string jsonString)
  {
   try
   {
    var itm = JsonSerializer.Deserialize<StorageItem>(jsonString, CommonSerializeOptions.Get());
    // Because && binds tighter than ||, this rejects an MSI whose ProductCode is Guid.Empty or an
    // MSP whose TargetProductCode is Guid.Empty. Other types pass without any code check, and
    // malformed JSON also ends in null through the catch.
    if (itm is { Type: StorageItemType.MSI } && itm.ProductCode.Equals(Guid.Empty)
                                   || (itm is { Type: StorageItemType.MSP } && itm.TargetProductCode.Equals(Guid.Empty)))
    {
     return null;
    }

    return itm;
   }
   catch (Exception)
   {
   }

   return null;
  }

  public override string ToString()
  {
      // Gives only the file name with its extension, e.g. setup.msi for a full path.
      return Path.GetFileName(FilePath);
  }

  public StorageItem Clone()
  {
   // The copy shares the Children and Scenarios collections, Owner and the Version objects with
   // the source. RepoID, RepoName, Arguments, UpgradeProductCode and IsWelletecProduct keep their
   // defaults.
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
       PatchCode = PatchCode,
       TargetProductCode = TargetProductCode,
       TargetVersion = TargetVersion,
       IsArchive = IsArchive,
       Children = Children,
       Scenarios = Scenarios,
       Owner = Owner,
       IsX64 = IsX64
   };
  }

  /// <summary>
  /// Overloads rather than overrides object.Equals, so calls through the object overload still use
  /// reference equality. PatchCode, UpgradeProductCode, Arguments, RepoName and both collections
  /// are not compared. Owner counts only through whether both items are roots.
  /// </summary>
  public bool Equals(StorageItem other)
  {
   if (other == null) return false;
   return IsRoot == other.IsRoot
          && Type == other.Type
          && Name == other.Name
          && object.Equals(Version, other.Version)

          && IsX64 == other.IsX64
          && IsArchive == other.IsArchive
          && FileDirectory == other.FileDirectory
          && FilePath == other.FilePath

          && UpgradeCode == other.UpgradeCode
          && PackageCode == other.PackageCode
          && ProductCode == other.ProductCode
          && TargetProductCode == other.TargetProductCode

          && IsWelletecProduct == other.IsWelletecProduct
          && TargetVersion == other.TargetVersion
          && ShareFilePath == other.ShareFilePath

          && RepoID == other.RepoID;
  }
 }
}
