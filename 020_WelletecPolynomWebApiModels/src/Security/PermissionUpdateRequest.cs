using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Security;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Security
{
    /// <summary>
    /// Модель для запроса на обновление привелегии <br />
    /// </summary>
    public class PermissionUpdateRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор привелегии <br />
        /// </summary>
        public int ObjectId { get; set; }

        /// <summary>
        /// Имя привелегии <br />
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Описание привелегии <br />
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Код привелегии <br />
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Массив групп действия привелегии <br />
        /// </summary>
        public List<PermissionItem> PermissionItems { get; set; }
    }
}
