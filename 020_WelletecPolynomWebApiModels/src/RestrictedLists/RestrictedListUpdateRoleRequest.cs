using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.RestrictedLists
{
    /// <summary>
    /// Запрос для обновления роли доступа
    /// </summary>
    public class RestrictedListUpdateRoleRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор справочника
        /// </summary>
        public int ListId { get; set; }

        /// <summary>
        /// Идентификатор роли доступа
        /// </summary>
        public int RoleId { get; set; }

        /// <summary>
        /// Значение для обновления роли
        /// </summary>
        public bool? Value { get; set; }
    }
}
