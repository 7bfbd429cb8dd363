using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.RestrictedLists
{
    /// <summary>
    /// Запрос для обновления справочника
    /// </summary>
    public class RestrictedListUpdateRequest
    {
        /// <summary>
        /// Идентификатор справочника
        /// </summary>
        public int ObjectId { get; set; }
        /// <summary>
        /// Имя справочника
        /// </summary>
        public string Name { get; set; }
         /// <summary>
         /// Описание справочника
         /// </summary>
        public string Description { get; set; }
         /// <summary>
         /// Код справочника
         /// </summary>
        public string Code { get; set; }
         /// <summary>
         /// Является ли обязательным
         /// </summary>
        public bool? IsMandatory { get; set; }
    }
}
