using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.RestrictedLists
{
    /// <summary>
    /// Запрос для удаления владельца справочника
    /// </summary>
    public class RestrictedListRemoveOwnerRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор справочника
        /// </summary>
        public int ObjectId { get; set; }

        /// <summary>
        /// Владелец справочника для удаления
        /// </summary>
        public IdentifiableObject Owner { get; set; }
    }
}
