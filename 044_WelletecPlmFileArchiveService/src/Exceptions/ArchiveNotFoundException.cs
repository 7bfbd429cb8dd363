/*
 * An internal signal that an archive id was not found; it carries only that id and keeps the
 * default Exception message.
 */
using System;

namespace Welletec.Plm.FileArchiveService.Exceptions
{
    internal class ArchiveNotFoundException : Exception
    {
        public Guid ArchiveId { get; init; }

        public ArchiveNotFoundException(Guid archiveId)
        {
            ArchiveId = archiveId;
        }
    }
}
