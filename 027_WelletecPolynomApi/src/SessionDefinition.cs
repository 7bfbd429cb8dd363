using System;
using Welletec.Polynom.Tools.Config;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Определение сервиса, используемого при открытии сессии.
    /// </summary>
    public class SessionDefinition : ISessionDefinition
    {
        /// <summary>
        /// Определение со значениями по умолчанию.
        /// </summary>
        public SessionDefinition()
        {
        }

        /// <summary>
        /// Определение, скопированное из другого.
        /// </summary>
        public SessionDefinition(ISessionDefinition other)
        {
            // Copies every interface property; the connection is copied into a new ConnectionDto,
            // so editing one definition's connection leaves the other unchanged.
            ServiceName = other.ServiceName;
            // The byte array is shared by reference, so writing into it through the clone also
            // changes the source.
            CustomConfiguration = other.CustomConfiguration;
            Connection = new ConnectionDto(other.Connection);
            DisplayName = other.DisplayName;
            StorageId = other.StorageId;
        }

        /// <summary>
        /// Уникальный идентификатор для хранения локальных данных.
        /// </summary>
        public Guid StorageId { get; set; }

        /// <summary>
        /// Отображаемое имя.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Имя сервиса.
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Настройки для подключения к серверу предметной области.
        /// </summary>
        public ConnectionDto Connection { get; set; }

        /// <summary>
        /// Пользовательские настройки.
        /// </summary>
        public byte[] CustomConfiguration { get; set; }

        /// <summary>
        /// Клонировать текущий объект.
        /// </summary>
        public ISessionDefinition Clone()
        {
            // Clone goes through the copy constructor, so it shares CustomConfiguration and owns a
            // separate Connection.
            return new SessionDefinition(this);
        }
    }
}
