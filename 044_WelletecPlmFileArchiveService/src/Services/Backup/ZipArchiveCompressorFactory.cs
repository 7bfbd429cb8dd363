/*
 * Supplies a new ZipArchiveCompressor for each backup started.
 */
namespace Welletec.Plm.FileArchiveService.Services.Backup;

public class ZipArchiveCompressorFactory : ICompressorFactory
{
    public ICompressor Create()
    {
        return new ZipArchiveCompressor();
    }
}
