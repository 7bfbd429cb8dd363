using System;
using System.Runtime.Serialization;

namespace Welletec
{
    /// <summary>
    /// Исключение, возникающее при работе в неподдерживаемой среде.
    /// </summary>
    [Serializable]
    public class UnsupportedEnvironmentException : ExceptionBase
    {
        /// <summary>
        /// Исключение, возникающее при работе в неподдерживаемой среде.
        /// </summary>
        public UnsupportedEnvironmentException()
        {
        }

        /// <summary>
        /// Исключение, возникающее при работе в неподдерживаемой среде.
        /// </summary>
        public UnsupportedEnvironmentException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Исключение, возникающее при работе в неподдерживаемой среде.
        /// </summary>
        public UnsupportedEnvironmentException(String message, String description)
            : base(message, description)
        {
        }

        /// <summary>
        /// Исключение, возникающее при работе в неподдерживаемой среде.
        /// </summary>
        public UnsupportedEnvironmentException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Исключение, возникающее при работе в неподдерживаемой среде.
        /// </summary>
        public UnsupportedEnvironmentException(String message, String description, Exception innerException)
            : base(message, description, innerException)
        {
        }

        /// <summary>
        /// Исключение, возникающее при работе в неподдерживаемой среде.
        /// </summary>
        protected UnsupportedEnvironmentException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
