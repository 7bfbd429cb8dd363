using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.File
{
    /// <summary>
    /// TemporaryFileName refers to content uploaded earlier. It defaults to an empty string, never
    /// null.
    /// </summary>
    public class ReplaceRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор объекта файла
        /// </summary>
        public int FileId { get; set; }

        /// <summary>
        /// Имя файла, возвращенное загрузкой
        /// </summary>
        public string TemporaryFileName { get; set; } = string.Empty;
    }
}
