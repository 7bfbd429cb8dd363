using System;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{

    /// <summary>
    /// Unsupported parameter
    /// </summary>
    /// <threadsafety static="true" instance="false" />
#pragma warning disable RCS1194
    public class InvalidParameterException : Exception
#pragma warning restore RCS1194
    {
        /// <summary>
        /// Конструктор класса <see cref="InvalidParameterException" />.
        /// </summary>
        /// <param name="message">Сообщение об исключении.</param>
        public InvalidParameterException(string message) : base(message)
        {
        }
    }
}
