using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Favorites
{
    /// <summary>
    /// Модель запроса на перемещение объекта из одного родителя в другого
    /// </summary>
    public class MoveToFavoritesGroupRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор объекта
        /// </summary>
        public IdentifiableObject ObjectIdentifier { get; set; } = new IdentifiableObject();
        /// <summary>
        /// Идентификатор объекта-родителя
        /// </summary>
        public IdentifiableObject ParentIdentifier { get; set; } = new IdentifiableObject();
    }
}
