using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Классифицируемая группа.
    /// </summary>
    public class ClassifiableGroup: ClassifiableObject
    {
        /// <summary>
        /// Родительский каталог.
        /// </summary>
        public IdentifiableObject ParentCatalog { get; set; }

        /// <summary>
        /// Родительская группа.
        /// </summary>
        public IdentifiableObject ParentGroup { get; set; }

        /// <summary>
        /// Описание.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Признак того, что в группе есть обекты.
        /// </summary>
        public bool HasObjects { get; set; }

        /// <summary>
        /// Количество элементов.
        /// </summary>
        public int Count { get; set; }
    }
}
