/*
 * An internal signal that a junk file in an archive could not be deleted; it keeps the archive id,
 * the relative path and the failure text.
 */
using System;

namespace Welletec.Plm.FileArchiveService.Exceptions
{
    internal class CouldNotDeleteJunkFileException : Exception
    {
        public Guid ArchiveId { get; init; }
        public string RelativePath { get; init; }
#pragma warning disable CA1720
        /// <summary>
        /// This property holds the passed text because no base constructor receives it, so
        /// Exception.Message stays at its default.
        /// </summary>
        public string OriginalMessage { get; init; }
#pragma warning restore CA1720

        public CouldNotDeleteJunkFileException(Guid archiveId, string relativePath, string message)
        {
            ArchiveId = archiveId;
            RelativePath = relativePath;
            OriginalMessage = message;
        }
    }
}
