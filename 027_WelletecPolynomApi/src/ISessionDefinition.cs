using System;
using Welletec.Polynom.Tools.Config;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Определение сервиса, используемого при открытии сессии.
    /// </summary>
    public interface ISessionDefinition
    {
        /// <summary>
        /// Уникальный идентификатор для хранения локальных данных.
        /// </summary>
        Guid StorageId { get; set; }

        /// <summary>
        /// Отображаемое имя.
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Имя сервиса.
        /// </summary>
        string ServiceName { get; set; }

        /// <summary>
        /// Настройки для подключения к серверу предметной области.
        /// </summary>
        ConnectionDto Connection { get; set; }

        /// <summary>
        /// Пользовательские настройки.
        /// </summary>
        byte[] CustomConfiguration { get; set; }

        /// <summary>
        /// Клонировать текущий объект.
        /// </summary>
        ISessionDefinition Clone();
    }
}
