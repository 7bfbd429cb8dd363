using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Resources;

namespace Welletec.Polynom.Engine.Core.Exceptions
{
    /// <summary>
    /// Исключение при недопустимом состоянии объекта.
    /// </summary>
    public class InvalidObjectStateException : CoreException
    {
        /// <summary>
        /// Инициализирует экземпляр <see cref="InvalidObjectStateException"/>.
        /// </summary>
        /// <param name="objectIdentifier">Идентификатор объекта.</param>
        public InvalidObjectStateException(CoreObjectIdentifier objectIdentifier)
            : base(string.Format(ErrorStrings.InvalidObjectState, objectIdentifier))
        {
        }
    }
}
