using System;
using Welletec.Polynom.Engine.Core.Resources;

namespace Welletec.Polynom.Engine.Core.Exceptions
{
    /// <summary>
    /// Исключение при ошибке сохранения изменений в хранилище объектов.
    /// </summary>
    public class ApplyChangeDataException : CoreException
    {
        /// <summary>
        /// Инициализирует экземпляр <see cref="ApplyChangeDataException"/>.
        /// </summary>
        /// <param name="ex">Исключение.</param>
        public ApplyChangeDataException(Exception ex)
            : base(ErrorStrings.ApplyChangeData, ex)
        {
        }
    }
}
