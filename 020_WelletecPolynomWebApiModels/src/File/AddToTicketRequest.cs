using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.File
{
    /// <summary>
    /// TemporaryFileName carries the name returned by an earlier upload. Both names default to an
    /// empty string.
    /// </summary>
    public class AddToTicketRequest : IdentifiableObjectRequest
    {
        /// <summary>
        /// Имя файла
        /// </summary>
        public string FileName { get; set; } = string.Empty;

        /// <summary>
        /// Имя файла, возвращенное при загрузке
        /// </summary>
        public string TemporaryFileName { get; set; } = string.Empty;
    }
}
