/*
 * Writes one zip next to the destination path, with the .zip extension. It holds each file's
 * content and metadata at paths relative to the archive folder, then manifest.json, then a copy of
 * the archive's info.json. Files are handled one at a time: a failure on a file is reported
 * through progress with the file id, and that file is skipped while the loop goes on. The manifest
 * lists only files whose content was added, and each file that fully succeeds or fails on content
 * adds 1/count to progress.
 */
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using Welletec.Plm.FileArchiveService.Models.Backup;

namespace Welletec.Plm.FileArchiveService.Services.Backup;

public class ZipArchiveCompressor : ICompressor
{
    public void Compress(string sourcePath,
        string destinationPath,
        IDictionary<Guid, FileSet> files,
        BackupManifest manifest,
        IProgress<BackupProgressUpdate> progress)
    {
        var filesCount = files.Count;
        // FileMode.Create overwrites an existing zip of the same name.
        using var zipStream = new FileStream(Path.ChangeExtension(destinationPath, ".zip"), FileMode.Create);
        // leaveOpen is false, so disposing the archive also closes the file stream; entry names
        // are encoded as UTF-8.
        using var archive = new ZipArchive(zipStream, ZipArchiveMode.Create, false, Encoding.UTF8);
        List<FileInfo> compressedFiles = new();
        foreach (var (fileUid, fileSet) in files)
        {
            // For example, 4 files give 0.25 each. With no files the loop never runs, and the zip
            // holds only the manifest and info.json.
            var delta = 1.0 / filesCount;
            try
            {
                ZipFile(sourcePath, archive, fileSet.Content);
                // Recorded as soon as the content is in, so a file whose metadata then fails is
                // still listed in the manifest.
                compressedFiles.Add(fileSet.Content);
            }
            catch (Exception ex)
            {
                // файлы могут быть заняты какой-либо службой, в этом случае пропускаем файл
                progress.Report(new BackupProgressUpdate(fileUid, ex, delta));
                continue;
            }

            try
            {
                // метаданные не могут быть заняты службой
                ZipFile(sourcePath, archive, fileSet.Metadata);
            }
            catch (Exception ex)
            {
                // Delta 0 here means a file whose metadata failed adds nothing, and total progress
                // ends below 1.0; its content entry stays in the zip.
                progress.Report(new BackupProgressUpdate(fileUid, ex, 0));
                continue;
            }

            progress.Report(new BackupProgressUpdate(fileUid, null, delta));
        }

        // добавляем манифест
        AddManifestFile(manifest, archive, compressedFiles);

        // добавляем информацию об оригинальном архиве
        AddInfoFile(sourcePath, archive);
    }

    private static void ZipFile(string sourcePath,
        ZipArchive archive,
        FileInfo file)
    {
        // Entry names keep the folder layout under the archive, such as files/<id>/content.bin.
        var entryPath = Path.GetRelativePath(sourcePath, file.FullName);
        // The file is opened before its entry is created, so a locked or missing file leaves no
        // empty entry in the zip.
        using var fileStream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
        var zipArchiveEntry = archive.CreateEntry(entryPath);
        using var entryStream = zipArchiveEntry.Open();
        fileStream.CopyTo(entryStream);
    }

    private static void AddManifestFile(BackupManifest manifest,
        ZipArchive archive,
        List<FileInfo> compressedFiles)
    {
        // Each file id is recovered from its content file's folder name, which GetFiles set to the
        // id, and is looked up in manifest.Files. The object is serialized with default property
        // naming and indentation.
        var serializable = new
        {
            manifest.BackupId,
            manifest.BackupName,
            manifest.ArchiveId,
            manifest.StartedAt,
            Files = compressedFiles.Select(f => manifest.Files[Guid.Parse(f.Directory!.Name)]).ToList()
        };
        var manifestBytes =
            Encoding.UTF8.GetBytes(JsonSerializer.Serialize(serializable, new JsonSerializerOptions { WriteIndented = true }));
        const string manifestName = "manifest.json";
        var entry = archive.CreateEntry(manifestName);
        using var entryStream = entry.Open();
        using var memoryStream = new MemoryStream(manifestBytes);
        memoryStream.CopyTo(entryStream);
    }

    private void AddInfoFile(string sourcePath, ZipArchive archive)
    {
        const string infoName = "info.json";
        var filePath = Path.Combine(sourcePath, infoName);
        // Unlike a per-file failure, a missing info.json throws out of Compress and fails the
        // whole backup, before an empty entry is created for it.
        using var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        // Added as the last entry, copied unchanged from the archive root.
        var entry = archive.CreateEntry(infoName);
        using var entryStream = entry.Open();
        fileStream.CopyTo(entryStream);
    }
}
