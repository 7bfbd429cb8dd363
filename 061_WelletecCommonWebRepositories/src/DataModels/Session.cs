using System;

namespace Welletec.Common.Web.Repositories.DataModels
{
    /// <summary>
    /// Объект сессии пользователя.
    /// </summary>
    public record Session
    {
        /// <summary>
        /// Возвращает или задаёт идентификатор.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Возвращает или задаёт идентификатор пользователя.
        /// </summary>
        public Guid UserId { get; set; }

        /// <summary>
        /// Возвращает или задаёт идентификатор набора программных продуктов.
        /// </summary>
        /// <remarks>
        /// Значение равно <see langword="null"/>, если сессия создана не при помощи одного из СП без GUI.
        /// </remarks>
        public Guid? ProductsKitId { get; set; }
    }
}
