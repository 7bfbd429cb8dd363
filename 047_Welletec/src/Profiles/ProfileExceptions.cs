using System.Runtime.Serialization;

namespace Welletec.Profiles
{
    /// <summary>
    /// Ошибка при работе с профилями (доступ к репозиторию, чтение, запись).
    /// </summary>
    [Serializable]
    public class ProfileException : ExceptionBase
    {
        public ProfileException(string message)
            : base(message)
        {
        }

        public ProfileException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ProfileException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Профиль, узел или параметр не найден.
    /// </summary>
    [Serializable]
    public class NotFoundException : ExceptionBase
    {
        public NotFoundException(string message)
            : base(message)
        {
        }

        protected NotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Данные не прошли проверку: имя свойства - сообщения об ошибках.
    /// </summary>
    [Serializable]
    public class ValidationException : ExceptionBase
    {
        public ValidationException(IDictionary<string, string[]> errors)
            : base(string.Join(Environment.NewLine, errors.SelectMany(item => item.Value)))
        {
            Errors = errors;
        }

        protected ValidationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public IDictionary<string, string[]> Errors { get; }
    }
}
