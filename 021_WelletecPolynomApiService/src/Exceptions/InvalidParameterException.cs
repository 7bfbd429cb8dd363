using System;

namespace Welletec.Polynom.Api.Service.Exceptions
{
    /// <summary>
    /// Исключение о передаче неверного параметра.
    /// </summary>
    public class InvalidParameterException : Exception
    {
        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public InvalidParameterException(string message)
            : base(message)
        {
        }
    }
}
