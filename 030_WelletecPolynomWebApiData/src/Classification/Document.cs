using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Документ.
    /// </summary>
    public class Document : ClassifiableObject, IApplicableObject, IHaveId
    {
        /// <summary>
        /// Идентификатор типоразмера.
        /// </summary>
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Информация «применяется, не применятся».
        /// </summary>
        public Applicability Applicability { get; set; } = Applicability.Allowed;

        /// <summary>
        /// Группа документов.
        /// </summary>
        public NamedObject  OwnerGroup { get; set; }

        /// <summary>
        /// Файлы.
        /// </summary>
        public List< File> Files { get; set; }
    }
}
