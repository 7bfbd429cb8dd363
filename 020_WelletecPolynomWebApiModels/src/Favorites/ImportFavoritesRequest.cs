using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Favorites
{
    /// <summary>
    /// Модель запроса на импорт избранного
    /// </summary>
    public class ImportFavoritesRequest : WebApiRequest
    {
        /// <summary>
        /// Данные в формате .xml-файла, кодированные в base64
        /// </summary>
        public string XmlBase64 { get; set; } = string.Empty;
    }
}
