using System;

namespace Welletec.Common.Web.Repositories.DataModels
{
    /// <summary>
    /// Объект веб-сервера, задействованного в работе программного продукта.
    /// </summary>
    public record ProductWebServer
    {
        /// <summary>
        /// Возвращает или задаёт идентификатор.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Возвращает или задаёт идентификатор программного продукта.
        /// </summary>
        public Guid ProductId { get; set; }

        /// <summary>
        /// Возвращает или задаёт имя.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Возвращает или задаёт идентификатор.
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// Возвращает или задаёт адрес соединения, через который веб-сервисы программного продукта могут получить доступ к Центру Управления.
        /// </summary>
        public string RemoteAddress { get; set; }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ProductWebServer"/>.
        /// </summary>
        public ProductWebServer()
        {
            // A new record never holds null in its string fields. Id and ProductId stay Guid.Empty
            // until assigned, so an empty Guid cannot tell this server apart from another
            // unassigned one.
            Name = string.Empty;
            Identifier = string.Empty;
            RemoteAddress = string.Empty;
        }
    }
}
