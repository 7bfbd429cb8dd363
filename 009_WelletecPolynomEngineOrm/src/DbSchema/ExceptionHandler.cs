/*
 * Translates exceptions raised by a database driver into the ORM's own exception types. A subclass
 * does three things: it registers provider error codes into the category sets through the
 * protected Set and Add methods, and it supplies GetErrorCode, IsDatabaseException and
 * ThrowUniquenessWriteException. Throw then reads the code from the exception, logs it, and maps
 * it to a typed exception by checking the sets in a fixed order. Throw returns the new exception
 * rather than raising it, so the caller decides whether to throw it.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Tools.Log;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    public abstract class ExceptionHandler<TTypeCode>
    {
        /// <summary>
        /// Each set holds the provider codes for one category. A code may sit in more than one set,
        /// but Throw uses the first matching category in its check order.
        /// </summary>
        private readonly HashSet<TTypeCode> _databaseConnectionErrorCodes = new HashSet<TTypeCode>();
        private readonly HashSet<TTypeCode> _dataTruncateErrorCodes = new HashSet<TTypeCode>();
        private readonly HashSet<TTypeCode> _accessDeniedErrorCodes = new HashSet<TTypeCode>();
        private readonly HashSet<TTypeCode> _uniquenessWriteErrorCodes = new HashSet<TTypeCode>();
        private readonly HashSet<TTypeCode> _deadlockErrorCodes = new HashSet<TTypeCode>();
        private readonly HashSet<TTypeCode> _invalidStorageErrorCodes = new HashSet<TTypeCode>();
        private readonly HashSet<TTypeCode> _databaseConflictErrorCodes = new HashSet<TTypeCode>();
        private readonly HashSet<TTypeCode> _timeoutErrorCodes = new HashSet<TTypeCode>();
        private readonly HashSet<TTypeCode> _incorrectLoginOrPassword = new HashSet<TTypeCode>();

        protected abstract Exception ThrowUniquenessWriteException(Exception ex);

        public abstract TTypeCode GetErrorCode(Exception ex);

        /// <summary>
        /// Throw asks this about both the outer and the inner exception when no category matched.
        /// </summary>
        protected abstract bool IsDatabaseException(Exception ex);

        /// <summary>
        /// Each Set method adds to its set rather than replacing it, so repeated calls accumulate
        /// codes and the HashSet ignores duplicates.
        /// </summary>
        protected void SetDataOverflowErrorCodes(IEnumerable<TTypeCode> codes)
        {
            foreach (var code in codes)
                _dataTruncateErrorCodes.Add(code);
        }

        protected void SetDatabaseConnectionErrorCodes(IEnumerable<TTypeCode> codes)
        {
            foreach (var code in codes)
                _databaseConnectionErrorCodes.Add(code);
        }

        protected void SetAccessDeniedErrorCodes(IEnumerable<TTypeCode> codes)
        {
            foreach (var code in codes)
                _accessDeniedErrorCodes.Add(code);
        }

        protected void SetUniquenessWriteErrorCodes(IEnumerable<TTypeCode> codes)
        {
            foreach (var code in codes)
                _uniquenessWriteErrorCodes.Add(code);
        }

        protected void SetDeadlockErrorCodes(IEnumerable<TTypeCode> codes)
        {
            foreach (var code in codes)
                _deadlockErrorCodes.Add(code);
        }

        protected void SetInvalidStorageErrorCodes(IEnumerable<TTypeCode> codes)
        {
            foreach (var code in codes)
                _invalidStorageErrorCodes.Add(code);
        }
        protected void AddDatabaseConflictErrorCodes(TTypeCode code)
        {
            _databaseConflictErrorCodes.Add(code);
        }
        protected void AddTimeoutErrorCodes(TTypeCode code)
        {
            _timeoutErrorCodes.Add(code);
        }

        protected void SetIncorrectLoginOrPassword(IEnumerable<TTypeCode> codes)
        {
            foreach (var code in codes)
                _incorrectLoginOrPassword.Add(code);
        }

        /// <summary>
        /// Prefers the inner exception's message, so a wrapper's own text is used only when it has
        /// no inner exception.
        /// </summary>
        protected virtual string GetErrorMessage(Exception ex)
        {
            return ex.InnerException == null ? ex.Message : ex.InnerException.Message;
        }

        /// <summary>
        /// Falls back to the exception itself, so the new exceptions receive a non-null value for a
        /// non-null input.
        /// </summary>
        protected virtual Exception GetInnerException(Exception ex)
        {
            return ex.InnerException ?? ex;
        }

        public Exception Throw(Exception ex, IDriver driver)
        {
            // Already translated exceptions pass through unchanged, so they are not wrapped twice.
            if (ex is OrmException)
            {
                return ex;
            }

            var typeCode = GetErrorCode(ex);
            var complementedErrorMessage = GetErrorMessage(ex);
            var innerException = GetInnerException(ex);

            // A socket failure below the driver counts as a connection error whatever the code,
            // and returns before anything is logged.
            if (innerException is SocketException)
            {
                return new DatabaseConnectionException(driver.DataSource, innerException);
            }

            Logger.Current.Error($"Error number: {typeCode} error text: {complementedErrorMessage}");

            // The checks run in this order and stop at the first set containing the code. For
            // example, a code registered both as a deadlock and as a timeout yields
            // DeadlockException.
            if (_incorrectLoginOrPassword.Contains(typeCode))
                return new IncorrectLoginOrPassword(innerException);

            if (_dataTruncateErrorCodes.Contains(typeCode))
                return new DataOverflowException(innerException);

            if (_databaseConnectionErrorCodes.Contains(typeCode))
                return new DatabaseConnectionException(driver.DataSource, innerException);

            if (_accessDeniedErrorCodes.Contains(typeCode))
                return new DatabaseAccessDeniedException(driver.UserId, driver.InitialCatalog, innerException);

            if (_uniquenessWriteErrorCodes.Contains(typeCode))
                return ThrowUniquenessWriteException(innerException);

            // Unlike the other branches, this one passes the outer exception's message rather than
            // the complemented one.
            if (_deadlockErrorCodes.Contains(typeCode))
                return new DeadlockException(ex.Message, innerException);

            if (_invalidStorageErrorCodes.Contains(typeCode))
                return new InvalidStorageException(innerException);

            if (_databaseConflictErrorCodes.Contains(typeCode))
                return new DatabaseConflictException(innerException);

            if (_timeoutErrorCodes.Contains(typeCode))
                return new WriteTimeoutException(innerException);

            // When no category matched, an outer exception that is not a database exception is
            // unwrapped. The result is DatabaseException when the inner one is a database
            // exception, and OrmException with the complemented message otherwise.
            if (!IsDatabaseException(ex))
            {
                return IsDatabaseException(innerException)
                    ? new DatabaseException(innerException)
                    : new OrmException(complementedErrorMessage, innerException);
            }

            return new DatabaseException(ex);
        }
    }
}
