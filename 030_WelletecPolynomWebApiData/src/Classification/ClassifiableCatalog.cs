namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Классифицируемый каталог.
    /// </summary>
    public class ClassifiableCatalog: ClassifiableObject
    {
        /// <summary>
        /// Количество элементов.
        /// </summary>
        public int Count { get; set; }
    }
}
