using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Пользовательская задача для ролей ответственных для отображения в клиентском приложении
    /// </summary>
    public interface IBusinessProcessDisplayItem : IDeleteableApiObject
    {
        /// <summary>
        /// Ответственный пользователь для выполнения задачи
        /// </summary>
        IUser CurrentAccountableUser { get; set; }

        /// <summary>
        /// Может ли текущий пользователь назначать ответственных пользователей
        /// </summary>
        bool CanSetCurrentAccountableUser { get; }

        /// <summary>
        /// Описание характера работ
        /// </summary>
        string NatureOfWork { get; }

        /// <summary>
        /// Характер работы
        /// </summary>
        string TaskName { get; }

        /// <summary>
        /// Задача выполнена
        /// </summary>
        bool IsCompleted { get; }

        /// <summary>
        /// Дата выполнения
        /// </summary>
        DateTime DateOfCompletion { get; }

        /// <summary>
        /// Пользовательская задача может быть удалена
        /// </summary>
        bool CanDelete { get; }

        /// <summary>
        /// Коллекция пользователей, которых можно назначить ответственными (по получателю ролей)
        /// </summary>
        IApiReadOnlyCollection<IUser> AvailableAccountableUsers { get; }
    }
}
