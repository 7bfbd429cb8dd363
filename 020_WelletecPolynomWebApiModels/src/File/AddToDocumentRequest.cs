using Welletec.Polynom.Web.Api.Models.Common;

using System;

namespace Welletec.Polynom.Web.Api.Models.File
{
    /// <summary>
    /// Both file names default to an empty string, never null. An omitted date deserializes to
    /// DateTime.MinValue.
    /// </summary>
    public class AddToDocumentRequest: IdentifiableObjectRequest
    {
        /// <summary>
        /// Имя файла
        /// </summary>
        public string FileName { get; set; } = string.Empty;

        /// <summary>
        /// Имя файла, возвращенное при загрузке
        /// </summary>
        public string TemporaryFileName { get; set; } = string.Empty;

        /// <summary>
        /// Дата создания
        /// </summary>
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Дата изменения
        /// </summary>
        public DateTime ModificationDate { get; set; }
    }
}
