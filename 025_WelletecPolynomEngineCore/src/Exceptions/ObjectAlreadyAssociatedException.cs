using Welletec.Polynom.Engine.Core.Resources;

namespace Welletec.Polynom.Engine.Core.Exceptions
{
    /// <summary>
    /// Исключение, возникающее при попытке установить ассоциацию объекта, которая уже установлена.
    /// </summary>
    public class ObjectAlreadyAssociatedException : CoreException
    {
        /// <summary>
        /// Инициализирует экземпляр типа <see cref="ObjectAlreadyAssociatedException"/>.
        /// </summary>
        public ObjectAlreadyAssociatedException()
            : base(ErrorStrings.ObjectAlreadyAssociated)
        {
        }
    }
}
