/*
 * An internal signal that a junk file was missing; it identifies the file by archive id and
 * relative path, and the base Message stays at its default.
 */
using System;

namespace Welletec.Plm.FileArchiveService.Exceptions
{
    internal class JunkFileNotFoundException : Exception
    {
        public Guid ArchiveId { get; init; }
        public string RelativePath { get; init; }

        public JunkFileNotFoundException(Guid archiveId, string relativePath)
        {
            ArchiveId = archiveId;
            RelativePath = relativePath;
        }
    }
}
