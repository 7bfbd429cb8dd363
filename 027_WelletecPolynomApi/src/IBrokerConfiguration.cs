namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Конфигурация брокера удаленного вычислителя
    /// </summary>
    public interface IBrokerConfiguration : IApiObject
    {
        /// <summary>
        /// Сервер
        /// </summary>
        string Host { get; set; }
        /// <summary>
        /// Имя пользователя
        /// </summary>
        string Login { get; set; }
        /// <summary>
        /// Пароль
        /// </summary>
        string Password { get; set; }
        /// <summary>
        /// Порт сервера
        /// </summary>
        int Port { get; set; }
        /// <summary>
        /// Имя очереди
        /// </summary>
        string QueueName { get; set; }
    }
}
