namespace Welletec.Common.Web.Server;


/// <summary>
/// Класс исключений брокера сообщений.
/// </summary>
public class MessageBrokerException : Exception {

    /// <summary>
    /// Конструктор.
    /// </summary>
    public MessageBrokerException() : base() { }


    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="message">Сообщение.</param>
    public MessageBrokerException(string message) : base(message) { }


    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="message">Сообщение.</param>
    /// <param name="innerException">Внутреннее исключение.</param>
    public MessageBrokerException(string message, Exception innerException) : base(message, innerException) { }
}
