using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Группа элементов.
    /// </summary>
    public class ElementGroup: ClassifiableGroup, IApplicableObject, IHaveId
    {
        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Информация «применяется, не применятся».
        /// </summary>
        public Applicability Applicability { get; set; } = Applicability.Allowed;

        /// <summary>
        /// Признак того, что группа не свёрнута.
        /// </summary>
        public bool? IsEntry { get; set; }

        /// <summary>
        /// Идентификатор класса.
        /// </summary>
        public string ClassId { get; set; }

        /// <summary>
        /// Свойство, показывающее, что в данной группе реализовано табу "Все исполнения".
        /// </summary>
        public bool? IsAllPartSizesTab { get; set; }
    }
}
