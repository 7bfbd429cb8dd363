using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

using System;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Файл.
    /// </summary>
    public class File : NamedObject, IHaveId
    {
        /// <summary>
        /// Дата создания.
        /// </summary>
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Дата модификации.
        /// </summary>
        public DateTime ModificationDate { get; set; }

        /// <summary>
        /// Размер в байтах.
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Ссылка на владельца.
        /// </summary>
        public IdentifiableObject FilesOwner { get; set; }

        /// <summary>
        /// Расширение файла.
        /// </summary>
        public string Extension { get; set; }
    }
}
