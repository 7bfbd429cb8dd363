using Welletec.Polynom.Engine.Core.Resources;

namespace Welletec.Polynom.Engine.Core.Exceptions
{
    /// <summary>
    /// Исключение при манипулировании постоянным объектом.
    /// </summary>
    public class ChangePermanentObjectException : CoreException
    {
        /// <summary>
        /// Создает экземпляр <see cref="ChangePermanentObjectException"/>.
        /// </summary>
        public ChangePermanentObjectException()
            : base(ErrorStrings.ChangePermanentObject)
        {
        }
    }
}
