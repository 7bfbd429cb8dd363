using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Favorites
{
    /// <summary>
    /// Модель запроса на создание группы избранного
    /// </summary>
    public class CreateFavoritesGroupRequest : WebApiRequest
    {
        /// <summary>
        /// Имя группы
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Родительский объект 
        /// </summary>
        public IdentifiableObject ParentObject { get; set; } = new IdentifiableObject();
    }
}
