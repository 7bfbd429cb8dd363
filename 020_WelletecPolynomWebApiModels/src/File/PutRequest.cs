using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.File
{
    /// <summary>
    /// FileId defaults to zero if omitted, and FileName defaults to an empty string.
    /// </summary>
    public class PutRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор объекта файла
        /// </summary>
        public int FileId { get; set; }

        /// <summary>
        /// Имя файла
        /// </summary>
        public string FileName { get; set; } = string.Empty;
    }
}
