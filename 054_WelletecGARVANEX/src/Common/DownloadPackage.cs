using Newtonsoft.Json;

using System.IO;

namespace Welletec.GARVANEX.Common
{
  /// <summary>Класс, описывающий сведения об обновлении</summary>
  public class DownloadPackage
  {
    public string FileName { get; set; } = string.Empty;
    /// <summary>Относительный путь к пакету обновления по отноешнию к корневой директории хранилища</summary>
    public string RelativeFileName { get; set; } = string.Empty;
    /// <summary>Расширение файла (напирмер: msi, arh)</summary>
    public string Extension { get; set; } = string.Empty;
    public string Desc { get; set; } = string.Empty;
    public string LocalPath { get; set; } = string.Empty;

    /// <summary>Размер файла в байтах</summary>
    public long FileSize { get; set; }
    /// <summary>Версия файла в строковом представлении</summary>
    public string VersionString { get; set; } = string.Empty;
    /// <summary>Флаг, указывающий, что пакет обновления стабильный</summary>
    public bool Stable { get; set; } 
    /// <summary>
    /// Version is parsed from VersionString on every read and is excluded from JSON; an empty or
    /// malformed VersionString makes this getter throw.
    /// </summary>
    [JsonIgnore]
    /// <summary>Версия файла</summary>
    public System.Version Version { get => new System.Version(VersionString); }
    [JsonIgnore]
    /// <summary>Источник сведений об обновлении</summary>
    public DownloadSource Source { get; set; }
    [JsonIgnore]
    /// <summary>Выводимое пользователю имя файла</summary>
    public string DisplayName { get
      {
        // Falls back to Desc when FileName is empty.
        if (!string.IsNullOrEmpty(FileName)) return FileName;
        return Desc;
      } 
    }

    [JsonConstructor]
    public DownloadPackage() { }

    public DownloadPackage(string fileName, string localPath, string version, string desc, bool stable, long fileSize)
    {
      FileName = fileName;
      VersionString = version;
      LocalPath = localPath;
      // The leading dot is dropped and the text lowercased, so "Agent.MSI" gives "msi". fileName
      // must carry an extension, because Substring(1) throws on the empty result.
      Extension = Path.GetExtension(FileName).Substring(1).ToLower();
      FileSize = fileSize;
      Stable = stable;
      Desc = desc;
    }
  }
}
