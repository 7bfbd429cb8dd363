using System;
using System.Runtime.Serialization;

namespace Welletec
{
    /// <summary>
    /// Исключение, возникающее при добавлении дубликата элемента.
    /// </summary>
    [Serializable]
    public class DuplicatedItemException : ExceptionBase
    {
        /// <summary>
        /// Ошибка, возникающая при добавлении идентичного элемента 
        /// в коллекцию, индекс или словарь значений элементов,
        /// требующих уникальности.
        /// </summary>
        public DuplicatedItemException()
        {
        }

        /// <summary>
        /// Ошибка, возникающая при добавлении идентичного элемента 
        /// в коллекцию, индекс или словарь значений элементов,
        /// требующих уникальности.
        /// </summary>
        public DuplicatedItemException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Ошибка, возникающая при добавлении идентичного элемента 
        /// в коллекцию, индекс или словарь значений элементов,
        /// требующих уникальности.
        /// </summary>
        public DuplicatedItemException(String message, String description)
            : base(message, description)
        {
        }

        /// <summary>
        /// Ошибка, возникающая при добавлении идентичного элемента 
        /// в коллекцию, индекс или словарь значений элементов,
        /// требующих уникальности.
        /// </summary>
        public DuplicatedItemException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Ошибка, возникающая при добавлении идентичного элемента 
        /// в коллекцию, индекс или словарь значений элементов,
        /// требующих уникальности.
        /// </summary>
        public DuplicatedItemException(String message, String description, Exception innerException)
            : base(message, description, innerException)
        {
        }

        /// <summary>
        /// Ошибка, возникающая при добавлении идентичного элемента 
        /// в коллекцию, индекс или словарь значений элементов,
        /// требующих уникальности.
        /// </summary>
        protected DuplicatedItemException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
