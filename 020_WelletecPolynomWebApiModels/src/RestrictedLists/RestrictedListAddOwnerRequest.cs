using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.RestrictedLists
{
    /// <summary>
    /// Запрос для добавления владельца справочника
    /// </summary>
    public class RestrictedListAddOwnerRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор справочника
        /// </summary>
        public int ObjectId { get; set; }

        /// <summary>
        /// Идентификатор владельца
        /// </summary>
        public IdentifiableObject Owner { get; set; }
    }
}
