using Welletec.Polynom.Tools.Config;
namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Менеджер соединений
    /// </summary>
    public interface IServiceConnectionManager
    {
        /// <summary>
        /// Соединение по умолчанию
        /// </summary>
        IServiceConnection DefaultConnection { get; }

        /// <summary>
        /// Получить соединение
        /// </summary>
        /// <returns>Соединение</returns>
        IServiceConnection Get();

        /// <summary>
        /// Установить соединение
        /// </summary>
        /// <param name="connection">Соединение</param>
        void Set(IServiceConnection connection);
    }
}
