using System;

namespace Welletec.Common.Web.Repositories.DataModels
{
    /// <summary>
    /// Объект профиля, относящегося к конкретному ПП.
    /// </summary>
    public record Profile
    {
        /// <summary>
        /// Возвращает или задаёт идентификатор связанной ПП.
        /// </summary>
        public Guid ProductId { get; set; }

        /// <summary>
        /// Возвращает или задаёт идентификатор владельца профиля.
        /// </summary>
        /// <remarks>
        /// Может быть <see langword="null"/>, если профиль является общим.
        /// </remarks>
        public Guid? UserId { get; set; }
    }
}
