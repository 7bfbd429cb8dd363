/*
 * Plain data holder for one item a storage returns: its content type, name and version, several
 * forms of its file path, six GUID codes, a target version and two flags, with no logic of its
 * own.
 */
using System;

namespace Welletec.GARVANEX.Common
{
  public class StorageItem
  {
    /// <summary>Тип отдаваемого хранилищем контента</summary>
    public StorageItemType Type { get; set; }
    /// <summary>Имя файла, пакета обновления или директории</summary>
    public string? Name { get; set; }
    /// <summary>Версия обновляемого продукта</summary>
    public VersionInfo? Version { get; set; }
    public string? FilePath { get; set; }
    public string? FileDirectory { get; set; }
    public string? ShareFilePath { get; set; }
    /// <summary>
    /// Any of these codes left unset stays Guid.Empty, and the nullable members stay null.
    /// </summary>
    public Guid ProductCode { get; set; }
    public Guid UpgradeCode { get; set; }
    public Guid PackageCode { get; set; }
    public Guid PatchCode { get; set; }
    public Guid TargetProductCode { get; set; }
    public Guid UpgradeProductCode { get; set; }
    public VersionInfo? TargetVersion { get; set; }
    public bool IsX64 { get; set; }
    public bool IsArchive { get; set; }
  }
}
