using System;
using System.Runtime.Serialization;

namespace Welletec
{
    /// <summary>
    /// Исключение, возникающее, если указанное наименование отсутствует.
    /// </summary>
    [Serializable]
    public class InvalidNameException : ExceptionBase
    {
        /// <summary>
        /// Ошибка, возникающая при задании отсутствующего наименования.
        /// </summary>
        public InvalidNameException()
        {
        }

        /// <summary>
        /// Ошибка, возникающая при задании отсутствующего наименования.
        /// </summary>
        public InvalidNameException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Ошибка, возникающая при задании отсутствующего наименования.
        /// </summary>
        public InvalidNameException(String message, String description)
            : base(message, description)
        {
        }

        /// <summary>
        /// Ошибка, возникающая при задании отсутствующего наименования.
        /// </summary>
        public InvalidNameException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Ошибка, возникающая при задании отсутствующего наименования.
        /// </summary>
        public InvalidNameException(String message, String description, Exception innerException)
            : base(message, description, innerException)
        {
        }

        /// <summary>
        /// Ошибка, возникающая при задании отсутствующего наименования.
        /// </summary>
        protected InvalidNameException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
