namespace Welletec.Plm.FileArchiveService.Extensions;

/// <summary>
/// Holds the Extensions namespace that FileArchiveDiskStorageService imports; no members are called from it.
/// </summary>
internal static class FileArchiveExtensions
{
}
