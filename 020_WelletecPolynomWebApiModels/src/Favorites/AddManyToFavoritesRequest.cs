using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Models.Favorites
{
    /// <summary>
    /// Модель запроса на добавление нескольких объектов в избранное
    /// </summary>
    public class AddManyToFavoritesRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификаторы объектов, добавляемых в избранное
        /// </summary>
        public List<IdentifiableObject> Identifiers { get; set; } = new List<IdentifiableObject>();

        /// <summary>
        /// Родительский объект 
        /// </summary>
        public IdentifiableObject ParentObject { get; set; } = new IdentifiableObject();
    }
}
