using System;
using System.Runtime.Serialization;

namespace Welletec
{
    /// <summary>
    /// Исключение, возникающее при работе с неподдерживаемой версией.
    /// </summary>
    [Serializable]
    public class UnsupportedVersionException : ExceptionBase
    {
        /// <summary>
        /// Исключение, возникающее при работе с неподдерживаемой версией.
        /// </summary>
        public UnsupportedVersionException()
        {
        }

        /// <summary>
        /// Исключение, возникающее при работе с неподдерживаемой версией.
        /// </summary>
        public UnsupportedVersionException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Исключение, возникающее при работе с неподдерживаемой версией.
        /// </summary>
        public UnsupportedVersionException(String message, String description)
            : base(message, description)
        {
        }

        /// <summary>
        /// Исключение, возникающее при работе с неподдерживаемой версией.
        /// </summary>
        public UnsupportedVersionException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Исключение, возникающее при работе с неподдерживаемой версией.
        /// </summary>
        public UnsupportedVersionException(String message, String description, Exception innerException)
            : base(message, description, innerException)
        {
        }

        /// <summary>
        /// Исключение, возникающее при работе с неподдерживаемой версией.
        /// </summary>
        protected UnsupportedVersionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
