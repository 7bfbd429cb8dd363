using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Элемент.
    /// </summary>
    public class Element: ClassifiableObject, IApplicableObject, IHaveId
    {
        /// <summary>
        /// Группа, в которую входит данный элемент.
        /// </summary>
        public IdentifiableObject OwnerGroup { get; set; }

        /// <summary>
        /// Признак того, что элемент имеет материал.
        /// </summary>
        public bool IsMaterial { get; set; }

        /// <summary>
        /// Признак того, что объект записи должен быть хранилищем типоразмеров.
        /// </summary>
        public bool IsAssortmentInstancesOwner { get; set; }
        /// <summary>
        /// Идентификатор типоразмера.
        /// </summary>
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Информация «применяется, не применятся».
        /// </summary>
        public Applicability Applicability { get; set; } = Applicability.Allowed;
    }
}
