/*
 * Contract for writing a compressed backup from a source path to a destination path, driven by a
 * file map and manifest, with progress reported through the callback.
 */
using Welletec.Plm.FileArchiveService.Models.Backup;

namespace Welletec.Plm.FileArchiveService.Services.Backup;

public interface ICompressor
{
    void Compress(
        string sourcePath, 
        string destinationPath, 
        IDictionary<Guid, FileSet> files, 
        BackupManifest manifest, 
        IProgress<BackupProgressUpdate> progress);
}
