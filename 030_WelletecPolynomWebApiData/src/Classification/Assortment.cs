namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Типоразмер.
    /// </summary>
    public class Assortment : Element
    {
        /// <summary>
        /// Признак того, что элемент имеет составные части.
        /// </summary>
        public bool HasParts { get; set; }

        /// <summary>
        /// Префикс обозначения.
        /// </summary>
        public string DesignationPrefix { get; set; }

        /// <summary>
        /// верхняя часть обозначения.
        /// </summary>
        public string DesignationUpperPart { get; set; }

        /// <summary>
        /// Нижняя часть обозначения.
        /// </summary>
        public string DesignationLowerPart { get; set; }

        /// <summary>
        /// Постфикс обозначения.
        /// </summary>
        public string DesignationPostfix { get; set; }
    }
}
