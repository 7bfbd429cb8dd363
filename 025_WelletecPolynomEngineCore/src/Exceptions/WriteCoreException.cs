using System;
using Welletec.Polynom.Engine.Orm.Exceptions;

namespace Welletec.Polynom.Engine.Core.Exceptions
{
    /// <summary>
    /// Исключение записи изменений в СУБД.
    /// </summary>
    public class WriteCoreException : OrmException
    {
        /// <inheritdoc cref="OrmException(string,Exception)"/>
        public WriteCoreException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
