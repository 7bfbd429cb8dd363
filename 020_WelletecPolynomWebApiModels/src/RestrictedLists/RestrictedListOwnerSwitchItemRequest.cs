using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.RestrictedLists
{
    /// <summary>
    /// Modelf для изменения значения видимости справочника
    /// </summary>
    public class RestrictedListOwnerSwitchItemRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор объекта-владельца
        /// </summary>
        public IdentifiableObject Owner { get; set; }

        /// <summary>
        /// Идентификатор справочника
        /// </summary>
        public int ObjectId { get; set; }

        /// <summary>
        /// Значение, которое нужно изменить
        /// </summary>
        public bool? Value { get; set;  }
    }
}
