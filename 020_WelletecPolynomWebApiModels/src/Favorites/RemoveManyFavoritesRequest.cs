using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Favorites
{
    /// <summary>
    /// Модель запроса на удаление нескольких объектов из избранного
    /// </summary>
    public class RemoveManyFavoritesRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификаторы объектов, удаляемых из избранного
        /// </summary>
        public List<IdentifiableObject> Identifiers { get; set; } = new List<IdentifiableObject>();
    }
}
