/*
 * Logs every exception it is given, then maps it to what engine callers see: database connection
 * and conflict failures become DisconnectException and ChangeConflictException, core and ORM
 * exceptions pass through unchanged, and anything else becomes a CoreException.
 */
using System;
using Welletec.Polynom.Engine.Concurrency.Exceptions;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Log = Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Core
{
    /// <summary>
    ///     Represents global utility class for packing engine exceptions into <see cref="CoreException" />.
    /// </summary>
    public static class Global
    {
        /// <summary>
        ///     Exception handler.
        /// </summary>
        /// <param name="ex">Source exception.</param>
        /// <returns>New exception.</returns>
        public static Exception ExceptionHandler(Exception ex)
        {
            Log.Logger.Current.Error(ex);
            // Checks run top to bottom and the first match wins; an ArgumentException is thrown
            // here as UniquenessWriteCoreException rather than returned.
            if (ex is DatabaseConnectionException)
                return new DisconnectException(ex.Message, ex);
            else if (ex is DatabaseConflictException)
                return new ChangeConflictException(ex);
            else if (ex is ArgumentException)
                throw new UniquenessWriteCoreException(ex);
            else if (ex is CoreException || ex is OrmException)
                return ex;
            else
            {
                var innerException = ex.InnerException;
                // An ORM exception wrapped one level deep is thrown directly instead of being
                // returned or wrapped again.
                if (innerException is OrmException)
                    throw innerException;
                else
                    return new CoreException(ex.Message, ex);
            }
        }
    }
}
