using System;
using Welletec.Polynom.Engine.Orm.Exceptions;

namespace Welletec.Polynom.Engine.Core.Exceptions
{
    /// <summary>
    /// Базовое исключение Полином.Инжиниринг.
    /// </summary>
    public class CoreException : OrmException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CoreException" />.
        /// </summary>
        public CoreException()
        {
        }

        /// <summary>
        /// Инициализирует экземпляр типа <see cref="CoreException"/>.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public CoreException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр типа <see cref="CoreException"/>.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="innerException">Исключение.</param>
        public CoreException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
