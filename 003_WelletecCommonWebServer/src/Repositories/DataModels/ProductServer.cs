using System;

namespace Welletec.Common.Web.Server.Repositories.DataModels
{
    /// <summary>
    /// Модель данных о службе на сервере
    /// </summary>
    public record ProductServer
    {
        /// <summary>
        /// Идентификатор записи
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Идентификатор продукта
        /// </summary>
        public Guid ProductId { get; set; }

        /// <summary>
        /// Название сервера
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Техническое название
        /// </summary>
        public string Identifier { get; set; } = string.Empty;

        /// <summary>
        /// Адрес службы
        /// </summary>
        public string RemoteAddress { get; set; } = string.Empty;
    }
}
