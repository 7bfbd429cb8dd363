/*
 * A concrete API exception that always reports HTTP 400 Bad Request; its message must not be
 * blank, and an optional inner exception is kept.
 */
using System;
using System.Net;

namespace Welletec.Plm.FileArchiveService.Errors
{
    public class FileArchiveApiException : FileArchiveApiExceptionBase
    {
        public override HttpStatusCode ErrorCode => HttpStatusCode.BadRequest;

        public FileArchiveApiException(string message, Exception? innerException = null)
            : base(message, innerException)
        {
        }
    }
}
