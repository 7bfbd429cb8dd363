using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Каталог избранного.
    /// </summary>
    public class FavoritesCatalog : ClassifiableCatalog, IHaveId
    {
        /// <summary>
        /// Признак того, что группа не свёрнута.
        /// </summary>
        public bool? IsEntry { get; set; }

        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Id { get; set; } = string.Empty;
    }
}
