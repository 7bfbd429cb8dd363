using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Группа документов.
    /// </summary>
    public class DocumentGroup : ClassifiableGroup, IHaveId
    {
        /// <summary>
        /// Признак того, что группа не свёрнута.
        /// </summary>
        public bool? IsEntry { get; set; }

        /// <summary>
        /// Идентификатор класса.
        /// </summary>
        public string ClassId { get; set; }

        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Id { get; set; } = string.Empty;
    }
}
