/*
 * An abstract base for API exceptions that pairs a message with the HTTP status that each subclass
 * reports through ErrorCode.
 */
using System;
using System.Net;

namespace Welletec.Plm.FileArchiveService.Errors
{
    public abstract class FileArchiveApiExceptionBase : Exception
    {
        protected FileArchiveApiExceptionBase(string message, Exception? innerException = null)
            : base(message, innerException)
        {
            // This check runs after the base Exception constructor, so a null, empty or whitespace
            // message makes construction throw ArgumentException.
            if (string.IsNullOrWhiteSpace(message))
            {
                throw new ArgumentException("Текст сообщения не может быть пустым", nameof(message));
            }
        }

        public abstract HttpStatusCode ErrorCode { get; }
    }
}
