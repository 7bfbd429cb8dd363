using System;
using Welletec.Polynom.Engine.Core.Resources;

namespace Welletec.Polynom.Engine.Core.Exceptions
{
    /// <summary>
    /// Исключение конфликта изменений.
    /// </summary>
    public class ChangeConflictException : CoreException
    {
        /// <summary>
        /// Создает экземпляр <see cref="ChangeConflictException"/>.
        /// </summary>
        public ChangeConflictException()
            : base(ErrorStrings.ChangeConflict)
        {
        }
        
        /// <summary>
        /// Создает экземпляр <see cref="ChangeConflictException"/>.
        /// </summary>
        public ChangeConflictException(Exception exception)
            : base(ErrorStrings.ChangeConflict, exception)
        {
        }
    }
}
