using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Документ-владелец.
    /// </summary>
    public class OwnedDocument: IdentifiableObject
    {
        /// <summary>
        /// Объект, которому принадлежит связь документа.
        /// </summary>
        public NamedObject DocumentOwner { get; set; } = new NamedObject();   
        
        /// <summary>
        /// Документ.
        /// </summary>
        public Document Document { get; set; } = new Document();

        /// <summary>
        /// Признак того, что данная связь с документом была унаследована.
        /// </summary>
        public bool IsInherited { get; set; }
    }
}
