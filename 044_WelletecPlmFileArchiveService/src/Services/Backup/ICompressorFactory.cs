/*
 * Produces compressor instances so callers need not construct them directly.
 */
namespace Welletec.Plm.FileArchiveService.Services.Backup;

public interface ICompressorFactory
{
    ICompressor Create();
}
