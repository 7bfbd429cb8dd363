using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Объект избранного.
    /// </summary>
    public class FavoritesItem : ClassifiableObject, IApplicableObject
    {
        /// <summary>
        /// Информация «применяется, не применятся».
        /// </summary>
        public Applicability Applicability { get; set; } = Applicability.Allowed;

        /// <summary>
        /// Группа избранного.
        /// </summary>
        public IdentifiableObject OwnerGroup { get; set; } = new IdentifiableObject();
    }
}
