using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Favorites
{
    /// <summary>
    /// Модель запроса для получения групп избранного
    /// </summary>
    public class FavoritesGroupRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор группы. Если не задан, то возвращаются группы для основной группы избранного
        /// </summary>
        public int GroupId { get; set; }

        /// <summary>
        /// Строка для фильтрации результатов
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// Исключить объекты иные, чем группы
        /// </summary>
        public bool? FoldersOnly { get; set; }
    }
}
