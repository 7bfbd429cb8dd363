using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Связанный элемент.
    /// </summary>
    public class LinkedElement : Element
    {
        /// <summary>
        /// Экземпляр связи.
        /// </summary>
        public IdentifiableObject LinkInstance { get; set; }
    }
}
