using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Favorites
{
    /// <summary>
    /// Модель запроса на добавление объекта в избранное
    /// </summary>
    public class AddToFavoritesRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор объекта, добавляемого в избранное
        /// </summary>
        public IdentifiableObject Identifier { get; set; } = new IdentifiableObject();

        /// <summary>
        /// Родительский объект 
        /// </summary>
        public IdentifiableObject ParentObject { get; set; } = new IdentifiableObject();
    }
}
