using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Объект классификации.
    /// </summary>
    public class ClassificationObject : ClassifiableObject, IApplicableObject, IHaveId
    {
        /// <summary>
        /// Сущность.
        /// </summary>
        public IdentifiableObject Entity { get; set; } = new IdentifiableObject();

        /// <summary>
        /// Отношение объекта классификации к элементу наименования.
        /// </summary>
        public Applicability Applicability { get; set; } = Applicability.Allowed;

        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Id { get; set; } = string.Empty;
    }
}
