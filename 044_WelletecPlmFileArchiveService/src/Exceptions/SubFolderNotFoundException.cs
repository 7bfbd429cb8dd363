/*
 * An internal signal that an archive lacks the subfolder for one ObjectType; it carries the
 * archive id and that type, the same pair that Error.ThrowFileArchiveSubDirectoryNotFound takes.
 */
using System;
using Welletec.Plm.FileArchiveService.Models;

namespace Welletec.Plm.FileArchiveService.Exceptions
{
    internal class SubFolderNotFoundException : Exception
    {
        public Guid ArchiveId { get; init; }
        public ObjectType Type { get; init; }

        public SubFolderNotFoundException(Guid archiveId, ObjectType type)
        {
            ArchiveId = archiveId;
            Type = type;
        }
    }
}
