using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Каталог документов.
    /// </summary>
    public class DocumentCatalog : ClassifiableCatalog, IHaveId
    {
        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Ссылка на эталон.
        /// </summary>
        public IdentifiableObject Reference { get; set; } = new IdentifiableObject();

        /// <summary>
        /// Признак того, что группа не свёрнута.
        /// </summary>
        public bool? IsEntry { get; set; }

        /// <summary>
        /// Идентификатор класса.
        /// </summary>
        public string ClassId { get; set; }

        /// <summary>
        /// Метод создания объекта, типа «Каталог документов».
        /// </summary>
        /// <param name="objectId">Идентификатор объекта.</param>
        /// <param name="reference">Ссылка на эталонный объект.</param>
        /// <param name="name">Имя объекта.</param>
        /// <returns>Объект типа «Каталог документов».</returns>
        public static DocumentCatalog Create(int objectId, IdentifiableObject reference, string name)
        {
            // TypeId is fixed to DocumentCatalog, which is what tells this catalog apart from an
            // element catalog built the same way. Id stays empty and IsEntry null until set by the
            // caller; a null reference replaces the default empty IdentifiableObject.
            return new DocumentCatalog()
            {
                ObjectId = objectId,
                TypeId = IdentifiableObjectType.DocumentCatalog,
                Reference = reference,
                Name = name
            };
        }
    }
}
