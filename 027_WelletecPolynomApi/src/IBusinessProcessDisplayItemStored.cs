using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Пользовательская задача для ролей ответственных для отображения в клиентском приложении с сохранением информации о задаче
    /// </summary>
    public interface IBusinessProcessDisplayItemStored : IApiObject
    {
        /// <summary>
        /// Дата выполнения
        /// </summary>
        DateTime DateOfCompletion { get; }

        /// <summary>
        /// Пользовательская задача
        /// </summary>
        IUserTask UserTask { get; }
    }
}
