using System;
using System.Runtime.Serialization;

namespace Welletec
{
    /// <summary>
    /// Исключение, возникающее при работе с неподдерживаемым форматом.
    /// </summary>
    [Serializable]
    public class UnsupportedFormatException : ExceptionBase
    {
        /// <summary>
        /// Исключение, возникающее при работе с неподдерживаемым форматом.
        /// </summary>
        public UnsupportedFormatException()
        {
        }

        /// <summary>
        /// Исключение, возникающее при работе с неподдерживаемым форматом.
        /// </summary>
        public UnsupportedFormatException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Исключение, возникающее при работе с неподдерживаемым форматом.
        /// </summary>
        public UnsupportedFormatException(String message, String description)
            : base(message, description)
        {
        }

        /// <summary>
        /// Исключение, возникающее при работе с неподдерживаемым форматом.
        /// </summary>
        public UnsupportedFormatException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Исключение, возникающее при работе с неподдерживаемым форматом.
        /// </summary>
        public UnsupportedFormatException(String message, String description, Exception innerException)
            : base(message, description, innerException)
        {
        }

        /// <summary>
        /// Исключение, возникающее при работе с неподдерживаемым форматом.
        /// </summary>
        protected UnsupportedFormatException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
