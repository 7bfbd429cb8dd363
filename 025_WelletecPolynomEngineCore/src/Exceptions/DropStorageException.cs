using Welletec.Polynom.Engine.Core.Resources;

namespace Welletec.Polynom.Engine.Core.Exceptions
{
    /// <summary>
    /// Исключение при попытке удаления хранилища базы данных при активных подключениях к ней.
    /// </summary>
    public class DropStorageException : CoreException
    {
        /// <summary>
        /// Инициализирует экземпляр <see cref="DropStorageException"/>.
        /// </summary>
        public DropStorageException()
            : base(ErrorStrings.CanNotDropStorageActiveSession)
        {
        }
    }
}
