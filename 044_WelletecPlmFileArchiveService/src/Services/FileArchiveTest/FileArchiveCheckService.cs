/*
 * Checks an archive's storage folder on disk and removes stray files from it. RunTestArchive
 * resolves the archive's "files" or "views" subfolder under the configured root, groups the files
 * found there into content/metadata pairs, and builds one ActualFileData per group. Each entry
 * carries the metadata text and, unless a light check is requested, the size and checksum. Map
 * turns each result into an output DTO and derives a content id from the relative path.
 * DeleteJunkFiles resolves each requested path against the same subfolders, refuses paths that
 * leave them, deletes the file and possibly its emptied top-level folder, and reports one result
 * per request.
 */
namespace Welletec.Plm.FileArchiveService.Services.FileArchiveTest;

using Welletec.Plm.FileArchiveService.Configuration;
using Welletec.Plm.FileArchiveService.Exceptions;
using Welletec.Plm.FileArchiveService.Models;
using Welletec.Plm.FileArchiveService.Models.Backup;
using Welletec.Plm.FileArchiveService.Models.FileArchiveTest;
using Welletec.Plm.ServerApi.Services;

using Microsoft.Extensions.Options;

public class FileArchiveCheckService : IFileArchiveCheckService
{
    private readonly DirectoryInfo _archivesRoot;
    private readonly Welletec.Plm.ServerApi.Services.ICheckSumCalculator _checkSumCalculator;
    private readonly IFileArchiveListService _fileArchiveList;

    public FileArchiveCheckService(
        IOptions<ApplicationConfiguration> configuration,
        IFileArchiveListService fileArchiveList,
        ICheckSumCalculator checkSumCalculator)
    {
        // The configured VarPath is the root under which each archive has a folder named after the
        // archive's Name.
        this._archivesRoot = new DirectoryInfo(configuration.Value.VarPath);
        this._fileArchiveList = fileArchiveList;
        this._checkSumCalculator = checkSumCalculator;
    }

    /// <summary>
    ///     Проверяет файловый архив
    /// </summary>
    /// <param name="faUid"> UUID архива </param>
    /// <returns> Список файлов в архиве </returns>
    public List<ActualFileData> RunTestArchive(Guid faUid, ObjectType type, CheckMode checkMode)
    {
        List<ActualFileData> actualFiles = new();
        string? rootFolder = this.GetRootFolder(faUid, type)
                             ?? throw new SubFolderNotFoundException(faUid, type);

        // Per-file problems in content entries are recorded in their results rather than thrown,
        // but a metadata-only entry whose file is gone throws and aborts the whole run.
        IEnumerable<FileSet> files = GetFiles(rootFolder, type);
        foreach (FileSet file in files)
        {
            ActualFileData actualArchiveItemData = this.GetFileData(rootFolder, file, type, checkMode);
            actualFiles.Add(actualArchiveItemData);
        }
        
        return actualFiles;
    }

    /// <summary>
    /// Any type other than File maps to "views"; for example, root /var and archive name A give
    /// /var/A/files for files and /var/A/views otherwise.
    /// </summary>
    private string? GetRootFolder(Guid faUid, ObjectType type)
    {
        var path = Path.Combine(this._archivesRoot.FullName, this._fileArchiveList.GetArchiveProperties(faUid).Name);

        return type switch
        {
            ObjectType.File => Path.Combine(path, "files"),
            _ => Path.Combine(path, "views"),
        };
    }

    /// <summary>
    /// Pairs each content.bin with the metadata.json in its own folder. Any other non-metadata file
    /// becomes a content-only set, and metadata.json files that stay unmatched become metadata-only
    /// sets. File-name comparisons here ignore case.
    /// </summary>
    private static IEnumerable<FileSet> GetFiles(string directory, ObjectType type)
    {
        List<string> fileNames = Directory.GetFiles(directory, "*.*", SearchOption.AllDirectories).ToList();
        List<string> contents = fileNames
                               .Where(f =>
                                    !StringComparer.OrdinalIgnoreCase.Equals(Path.GetFileName(f),
                                        "metadata.json"))
                               .ToList();
        List<string> metadatas = fileNames
                                .Where(f =>
                                     StringComparer.OrdinalIgnoreCase.Equals(Path.GetFileName(f),
                                         "metadata.json"))
                                .ToList();
        HashSet<FileSet> filesSet = new();
        foreach (string path in contents)
        {
            if (StringComparer.OrdinalIgnoreCase.Equals(Path.GetFileName(path),
                    "content.bin"))
            {
                // The pair is recorded even when no sibling metadata.json exists; GetFileData then
                // simply skips reading it.
                string metadataPath = Path.Combine(Path.GetDirectoryName(path)!, "metadata.json");
                filesSet.Add(new FileSet()
                             {
                                 Content = new FileInfo(path),
                                 Metadata = new FileInfo(metadataPath),
                             });
                if (File.Exists(metadataPath))
                {
                    // Removing the matched metadata path keeps the second loop from adding it
                    // again as a metadata-only set.
                    int index = metadatas.FindIndex(f => f.Contains(metadataPath));
                    if (index >= 0)
                    {
                        metadatas.RemoveAt(index);
                    }
                }
            }
            else
            {
                filesSet.Add(new FileSet()
                             {
                                 Content = new FileInfo(path),
                                 Metadata = null,
                             });
            }
        }

        foreach (string path in metadatas)
        {
            filesSet.Add(new FileSet()
                         {
                             Content = null,
                             Metadata = new FileInfo(path),
                         });
        }

        return filesSet;
    }

    /// <summary>
    /// Metadata-only sets record the metadata path and text. Content sets record the path, the
    /// optional metadata text, and, for a full check, the length and checksum. Failures inside the
    /// try end up in Error instead of propagating.
    /// </summary>
    private ActualFileData GetFileData(string directory, FileSet fileSet, ObjectType type, CheckMode checkMode)
    {
        var data = new ActualFileData
                   {
                       Type = type,
                   };
        FileInfo content = fileSet.Content;
        FileInfo metadata = fileSet.Metadata;
        if (content == null)
        {
            data.RelativePath = Path.GetRelativePath(directory, metadata.FullName);
            if (!metadata.Exists)
            {
                throw new FileNotFoundException(metadata.Name);
            }

            data.Metadata = File.ReadAllText(metadata.FullName);

            return data;
        }
        
        try
        {
            if (!fileSet.Content.Exists)
            {
                throw new FileNotFoundException(content.Name);
            }

            data.RelativePath = Path.GetRelativePath(directory, content.FullName);
            if (metadata is { Exists: true })
            {
                data.Metadata = File.ReadAllText(metadata.FullName);
            }

            // LightCheck returns here, leaving Size and Checksum unset.
            if (checkMode == CheckMode.LightCheck)
            {
                return data;
            }

            using FileStream fileStream = content.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            // Size and checksum both come from the same open read-only stream, which other readers
            // may share.
            data.Size = fileStream.Length;

            data.Checksum = this._checkSumCalculator.GetCheckSum(fileStream);
        }
        catch (Exception e)
        {
            data.Error = e.Message;
        }

        return data;
    }

    /// <summary>
    /// ChecksumAlgorithm is a fixed string, and ContentId is set only for paths of the form
    /// &lt;guid&gt;/content.bin.
    /// </summary>
    internal static FileOutputDto Map(ActualFileData fileData) =>
        new()
        {
            ContentId = GetContentId(fileData.RelativePath),
            Type = fileData.Type,
            ActualChecksum = fileData.Checksum,
            ChecksumAlgorithm = "CRC-32",
            ActualSize = fileData.Size,
            RelativePath = fileData.RelativePath,
            CheckError = fileData.Error,
            Metadata = fileData.Metadata,
        };

    /// <summary>
    /// A path like "&lt;guid&gt;/content.bin" yields that Guid. "a/b/content.bin" gives null
    /// because the whole parent "a/b" is not a Guid, and metadata.json paths give null too. Unlike
    /// GetFiles, the name check here is case-sensitive, so "Content.bin" also yields null.
    /// </summary>
    private static Guid? GetContentId(string? relativePath)
    {
        if (relativePath == null)
        {
            return null;
        }

        string? name = Path.GetFileName(relativePath);
        if (name == null || name != "content.bin")
        {
            return null;
        }

        string? parentPath = Path.GetDirectoryName(relativePath);
        if (parentPath == null || !Guid.TryParse(parentPath, out var result))
        {
            return null;
        }

        return result;
    }

    /// <summary>
    /// True only for paths strictly below the folder. The folder itself ("."), its parent, anything
    /// climbing out through "..", or a path on another root gives false. For example, folder
    /// /a/files with /a/files/x/y gives "x/y" (true), while /a/views/z gives "../views/z" (false).
    /// </summary>
    private static bool IsInsideFolder(string? folder, string fullPath)
    {
        string relative = Path.GetRelativePath(Path.GetFullPath(folder!), fullPath);
        return relative != "."
               && relative != ".."
               && !relative.StartsWith(".." + Path.DirectorySeparatorChar)
               && !relative.StartsWith(".." + Path.AltDirectorySeparatorChar)
               && !Path.IsPathRooted(relative);
    }

    /// <summary>
    ///     Удаление не относящихся к ОТ файлов
    /// </summary>
    /// <param name="faUid"> UUID архива для проверки </param>
    /// <param name="files"> Список удаляемых файлов </param>
    /// <returns> Список результатов удаления </returns>
    public List<JunkFileOutputDto> DeleteJunkFiles(Guid faUid, List<JunkFileInputDto> files)
    {
        // The archive folder is used only to express reported paths relative to the archive, so
        // they keep their files/ or views/ prefix.
        string sourcePath =
            Path.Combine(this._archivesRoot.FullName, this._fileArchiveList.GetArchiveProperties(faUid).Name);
        if (!this._fileArchiveList.ArchiveExists(faUid))
        {
            throw new ArchiveNotFoundException(faUid);
        }

        // The folders are resolved lazily, one per file, as the loop enumerates.
        IEnumerable<(string? directory, JunkFileInputDto file)> filesToDelete = files
           .Select(f => (this.GetRootFolder(faUid, f.Type), f));

        List<JunkFileOutputDto> result = new();
        foreach ((string? directory, JunkFileInputDto? file) in filesToDelete)
        {
            // The finally adds exactly one entry per input whether deletion succeeds or fails.
            // Code 2 marks a file not found or outside its folder, and code 3 marks a failed
            // deletion.
            JunkFileOutputDto deleteResult = new(file);
            try
            {
                DeleteJunkFile(directory, file);
            }
            catch (JunkFileNotFoundException ex)
            {
                deleteResult.ErrorCode = 2;
                deleteResult.Error = $"Не удалось найти несогласованный файл {ex.RelativePath} в архиве {ex.ArchiveId}";
            }
            catch (CouldNotDeleteJunkFileException ex)
            {
                deleteResult.ErrorCode = 3;
                deleteResult.Error =
                    $"Не удалось удалить несогласованный файл {ex.RelativePath} в архиве {ex.ArchiveId}: {ex.OriginalMessage}";
            }
            finally
            {
                result.Add(deleteResult);
            }
        }

        return result;

        // Resolves the relative path against the type folder. Paths resolving outside that folder
        // are reported as not found and never touched.
        void DeleteJunkFile(string? directory, JunkFileInputDto file)
        {
            string fullPath = Path.GetFullPath(Path.Combine(directory, file.RelativePath));
            if (!IsInsideFolder(directory, fullPath))
            {
                throw new JunkFileNotFoundException(faUid, file.RelativePath);
            }

            FileInfo physicalFile = new(fullPath);

            if (!physicalFile.Exists)
            {
                throw new JunkFileNotFoundException(faUid, Path.GetRelativePath(sourcePath, physicalFile.FullName));
            }

            try
            {
                physicalFile.Delete();
                // Only the top-level subfolder under the type folder is checked for cleanup,
                // searching recursively. Deleting x/y/f removes all of x when no files remain
                // anywhere beneath it; otherwise an empty y stays in place. Files directly in the
                // type folder need no cleanup.
                string[] folders = Path.GetRelativePath(directory, physicalFile.FullName)
                                       .Split(Path.DirectorySeparatorChar);
                if (folders.Length <= 1)
                {
                    return;
                }

                string previousDir = Path.Combine(directory, folders[0]);
                string[] directoryFiles = Directory.GetFiles(previousDir, "*.*", SearchOption.AllDirectories);
                if (!directoryFiles.Any())
                {
                    Directory.Delete(previousDir, true);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the delete or the folder cleanup is reported as code 3. This
                // includes a cleanup failure after the file itself was already removed.
                throw new CouldNotDeleteJunkFileException(faUid,
                    Path.GetRelativePath(sourcePath, physicalFile.FullName), ex.Message);
            }
        }
    }
}
