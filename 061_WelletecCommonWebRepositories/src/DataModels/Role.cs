using System;

namespace Welletec.Common.Web.Repositories.DataModels
{
    /// <summary>
    /// Объект роли пользователя.
    /// </summary>
    public record Role
    {
        /// <summary>
        /// Возвращает или задаёт идентификатор.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Возвращает или задаёт имя.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Возвращает или задаёт описание.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Role"/>.
        /// </summary>
        public Role()
        {
            // A new role starts with Guid.Empty as its id, and with empty strings rather than null
            // for its name and description.
            Id = Guid.Empty;
            Name = string.Empty;
            Description = string.Empty;
        }
    }
}
