using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Resources;

namespace Welletec.Polynom.Engine.Core.Exceptions
{
    /// <summary>
    /// Исключение при добавлении дубликата объекта.
    /// </summary>
    public class AddingDuplicateObjectException : CoreException
    {
        /// <summary>
        /// Инициализирует экземпляр <see cref="AddingDuplicateObjectException"/>.
        /// </summary>
        /// <param name="id">Идентификатор объекта.</param>
        public AddingDuplicateObjectException(CoreObjectIdentifier id)
            : base(string.Format(ErrorStrings.AddingDuplicateObject, id))
        {
        }
    }
}
