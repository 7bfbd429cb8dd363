using Welletec.Polynom.Api.Metadata;
using System;


namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Исключение в запросе.
    /// </summary>
    public class FaultException : Exception
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение, описывающее исключение.</param>
        public FaultException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Исключение в запросе.
    /// </summary>
    /// <typeparam name="TDetail">Информация об ошибке.</typeparam>
    public class FaultException<TDetail> : FaultException
        where TDetail : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="detail">Информация об ошибке.</param>
        public FaultException(TDetail detail) : base(detail.Message)
        {
            // The exception message is taken from the detail, so a null detail throws here.
            Detail = detail;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="detail">Информация об ошибке.</param>
        /// <param name="message">Сообщение, описывающее исключение.</param>
        public FaultException(TDetail detail, string message) : base(message)
        {
            // The exception message may differ from detail.Message; both are kept.
            Detail = detail;
        }

        /// <summary>
        /// Информация об ошибке.
        /// </summary>
        public TDetail Detail { get; }
    }

    /// <summary>
    /// Базовый класс для ошибки запроса.
    /// </summary>
    public abstract class ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение исключения.</param>
        protected ApiFault(string message)
        {
            // Message is fixed at construction; each fault type below only passes its text here
            // and adds no data, so the class itself is what tells errors apart.
            Message = message;
        }

        /// <summary>
        /// Сообщение исключения.
        /// </summary>
        public string Message { get; }
    }

    /// <summary>
    /// Ошибка записи в область доступа.
    /// </summary>
    public class AccessWriteFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение исключения.</param>
        public AccessWriteFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Ошибка асинхронной блокировки.
    /// </summary>
    public class AsyncLockFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение исключения.</param>
        public AsyncLockFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Ошибка конфликта версий объекта.
    /// </summary>
    public class ChangeConflictFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение исключения.</param>
        public ChangeConflictFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Ошибка загрузки типа объекта.
    /// </summary>
    public class ClassNotFoundExceptionFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение исключения.</param>
        public ClassNotFoundExceptionFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Ошибка преобразования данных.
    /// </summary>
    public class CodificationFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение исключения.</param>
        public CodificationFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Ошибка соединения с сервером.
    /// </summary>
    public class ServerConnectionException : Exception
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение исключения.</param>
        public ServerConnectionException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Ошибка уникальности.
    /// </summary>
    public class UniquenessFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение, описывающее исключение.</param>
        public UniquenessFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Сессии с сервером не существует.
    /// </summary>
    public class SessionDisconnectedFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение, описывающее исключение.</param>
        public SessionDisconnectedFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Ошибка блокировки объекта на запись.
    /// </summary>
    public class WriteLockFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение, описывающее исключение.</param>
        public WriteLockFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Попытка понизить степень серьезности разрешения.
    /// </summary>
    public class PermissionCannotReduceSeverityFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение, описывающее исключение.</param>
        public PermissionCannotReduceSeverityFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Системный объект. Запрещено удалять и редактировать.
    /// </summary>
    public class SystemObjectFault : ApiFault
    { 
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение, описывающее исключение.</param>
        public SystemObjectFault(string message) : base(message)
        {
        }
    }


    /// <summary>
    /// Нельзя создать объект, потому что изменилась версия хранилища.
    /// </summary>
    public class StorageVersionFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение, описывающее исключение.</param>
        public StorageVersionFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Ошибка операции.
    /// </summary>
    public class OperationFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение, описывающее исключение.</param>
        public OperationFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Ошибка, связанная с невалидным объектом.
    /// </summary>
    public class InvalidObjectFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение, описывающее исключение.</param>
        public InvalidObjectFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Ошибка, связанная с невалидным хранилищем.
    /// </summary>
    public class InvalidStorageFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение, описывающее исключение.</param>
        public InvalidStorageFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Ошибка, связанная с лицензией.
    /// </summary>
    public class LicenceFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение, описывающее исключение.</param>
        public LicenceFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Ошибка, связанная с менеджером безопасности.
    /// </summary>
    public class SecurityManagerFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение, описывающее исключение.</param>
        public SecurityManagerFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Ошибка, связанная с часттной библиотекой.
    /// </summary>
    public class PartlibFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение, описывающее исключение.</param>
        public PartlibFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Ошибка, связанная с невалидным параметром.
    /// </summary>
    public class InvalidParameterFault : ApiFault
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение, описывающее исключение.</param>
        public InvalidParameterFault(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Event data carrying the exception that caused a failure.
    /// </summary>
    public class FaultedEventArgs : EventArgs
    {
        public FaultedEventArgs(Exception ex)
        {
            // The exception is stored as given; null is not rejected.
            Exception = ex;
        }

        public Exception Exception { get; }
    }
}
