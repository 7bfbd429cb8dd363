/*
 * Tests an archive's contents for one object type in a given check mode, returning actual file
 * data. It also deletes the listed junk files and returns an output list.
 */
using Welletec.Plm.FileArchiveService.Models;
using Welletec.Plm.FileArchiveService.Models.FileArchiveTest;

namespace Welletec.Plm.FileArchiveService.Services.FileArchiveTest
{
    public interface IFileArchiveCheckService
    {
        List<JunkFileOutputDto> DeleteJunkFiles(Guid faUid, List<JunkFileInputDto> files);
        List<ActualFileData> RunTestArchive(Guid faUid, ObjectType type, CheckMode checkMode);
    }
}
