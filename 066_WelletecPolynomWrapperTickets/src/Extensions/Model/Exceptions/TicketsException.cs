using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Exceptions
{
    /// <summary>
    /// Общее исключение для пакета "Заявки".
    /// </summary>
    public class TicketsException : WrappersException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="TicketsException"/>.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public TicketsException(string message) : base(message)
        { }
    }
}
