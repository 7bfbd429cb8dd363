/*
 * Builds and throws the API's client-error exceptions from resource message templates. Each public
 * method picks one resource string and passes the identifiers it needs as format arguments to the
 * private Throw. Throw formats the text and throws a FileArchiveApiException, which carries status
 * 400. Every method is declared to return Exception, but none of them ever returns, so a call can
 * also stand inside a throw expression.
 */
using System.Diagnostics.CodeAnalysis;
using Welletec.Plm.FileArchiveService.Models;
using Welletec.Plm.FileArchiveService.Resources;
using System;

namespace Welletec.Plm.FileArchiveService.Errors
{
    public static class Error
    {
        public static Exception ThrowFileArchiveNotExists(Guid archiveId)
        {
            return Throw(ErrorMessages.FileArchiveNotExists, archiveId);
        }

        public static Exception ThrowFileArchiveAlreadyExist(Guid archiveId)
        {
            return Throw(ErrorMessages.FileArchiveAlreadyExist, archiveId);
        }

        public static Exception ThrowFileArchiveDirectoryNotFound(Guid archiveId)
        {
            return Throw(ErrorMessages.FileArchiveDirectoryNotFound, archiveId);
        }

        public static Exception ThrowFileArchiveSubDirectoryNotFound(Guid archiveId, ObjectType type)
        {
            return Throw(ErrorMessages.FileArchiveSubDirectoryNotFound, archiveId, type);
        }

        public static Exception ThrowFileArchiveDirectoryNotEmpty(string directory)
        {
            return Throw(ErrorMessages.FileArchiveDirectoryNotEmpty, directory);
        }

        public static Exception ThrowUploadAlreadySaved(UploadUid uploadUid, Guid objectId)
        {
            // The arguments fill the placeholders in this order: {0} is the archive id, {1} is the
            // upload internal id and {2} is the object id. A template that refers to a higher
            // index than was supplied makes string.Format throw FormatException.
            return Throw(ErrorMessages.GenericUploadAlreadySaved, uploadUid.ArchiveId, uploadUid.InternalId, objectId);
        }

        public static Exception ThrowUploadNotExist(UploadUid uploadUid)
        {
            return Throw(ErrorMessages.UploadNotExist, uploadUid.ArchiveId, uploadUid.InternalId);
        }

        public static Exception ThrowUploadAlreadyExists(UploadUid uploadUid)
        {
            return Throw(ErrorMessages.UploadAlreadyExists, uploadUid.ArchiveId, uploadUid.InternalId);
        }

        public static Exception ThrowUploadNotStarted(UploadUid uploadUid)
        {
            return Throw(ErrorMessages.UploadNotStarted, uploadUid.ArchiveId, uploadUid.InternalId);
        }

        public static Exception ThrowUploadAlreadyStarted(UploadUid uploadUid)
        {
            return Throw(ErrorMessages.UploadAlreadyStarted, uploadUid.ArchiveId, uploadUid.InternalId);
        }

        public static Exception ThrowUploadNotCompleted(UploadUid uploadUid)
        {
            return Throw(ErrorMessages.UploadNotCompleted, uploadUid.ArchiveId, uploadUid.InternalId);
        }

        public static Exception ThrowUploadChecksumMismatch(UploadUid uploadUid)
        {
            return Throw(ErrorMessages.UploadChecksumMismatch, uploadUid.ArchiveId, uploadUid.InternalId);
        }

        public static Exception ThrowInvalidRequestParameters()
        {
            // This method passes no format arguments, so its template must not contain any
            // placeholder, or string.Format throws.
            return Throw(ErrorMessages.InvalidRequestParameters);
        }

        public static Exception ThrowCouldNotDeleteBackupTask(Guid backupId)
        {
            return Throw(ErrorMessages.CouldNotDeleteBackupTask, backupId);
        }

        public static Exception ThrowCouldNotDeleteFileArchive(Guid faUid)
        {
            return Throw(ErrorMessages.CouldNotDeleteFileArchive, faUid);
        }

        public static Exception ThrowWrongFileListFormat(string filename)
        {
            return Throw(ErrorMessages.WrongFileArchiveListFormat, filename);
        }

        public static Exception ThrowCouldNotLoadFileArchiveList(string filename)
        {
            return Throw(ErrorMessages.CouldNotLoadFileArchiveList, filename);
        }

        /// <summary>
        /// DoesNotReturn tells the nullable flow analysis that control ends at this call, whatever
        /// the declared return type says.
        /// </summary>
        [DoesNotReturn]
        private static Exception Throw(string message, params object[] messageParameters)
        {
            // If a template formats to blank text, the base exception constructor throws
            // ArgumentException instead of producing this exception.
            throw new FileArchiveApiException(string.Format(message, messageParameters));
        }
    }
}
