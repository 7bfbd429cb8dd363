using System;

namespace Welletec.Polynom.Api.Service.Implementations.Operations.Exceptions
{
    /// <summary>
    /// Исключение об отмене операции операции
    /// </summary>
    public class OperationAbortedException : Exception
    {
        /// <summary>
        /// Конструктор <see cref="OperationAbortedException"/>
        /// </summary>
        public OperationAbortedException()
        {
        }
    }
}
