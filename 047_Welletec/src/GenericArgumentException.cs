using System;
using System.Runtime.Serialization;

namespace Welletec
{
    /// <summary>
    /// Исключение возникающее в случае если тип T при подстановке в generic классы не удовлетворяет требованиям.
    /// </summary>
    [Serializable]
    public class GenericArgumentException : Exception
    {
        /// <summary>
        /// Исключение возникающее в случае если тип T при подстановке в generic классы не удовлетворяет требованиям.
        /// </summary>
        public GenericArgumentException()
        {
        }
        /// <summary>
        /// Исключение возникающее в случае если тип T при подстановке в generic классы не удовлетворяет требованиям.
        /// </summary>
        public GenericArgumentException(String message)
            : base(message)
        {
        }
        /// <summary>
        /// Исключение возникающее в случае если тип T при подстановке в generic классы не удовлетворяет требованиям.
        /// </summary>
        public GenericArgumentException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
        /// <summary>
        /// Исключение возникающее в случае если тип T при подстановке в generic классы не удовлетворяет требованиям.
        /// </summary>
        protected GenericArgumentException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
