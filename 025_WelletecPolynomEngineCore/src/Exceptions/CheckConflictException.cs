using System;
using Welletec.Polynom.Engine.Core.Resources;

namespace Welletec.Polynom.Engine.Core.Exceptions
{
    /// <summary>
    /// Исключение при ошибке проверки конфликтов изменений.
    /// </summary>
    public class CheckConflictException : CoreException
    {
        /// <summary>
        /// Инициализирует экземпляр <see cref="CheckConflictException"/>.
        /// </summary>
        /// <param name="ex">Исключение.</param>
        public CheckConflictException(Exception ex)
            : base(ErrorStrings.CheckConflictDataChange, ex)
        {
        }
    }
}
