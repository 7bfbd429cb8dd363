using System.Collections.Generic;

using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Favorites
{
    /// <summary>
    /// Модель запроса на удаление групп избранного
    /// </summary>
    public class DeleteManyFavoritesGroupsRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификаторы групп, которые предстоить удалить
        /// </summary>
        public List<int> GroupIds { get; set; } = new List<int>();
    }
}
