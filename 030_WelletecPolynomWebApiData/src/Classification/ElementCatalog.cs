using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Каталог элементов.
    /// </summary>
    public class ElementCatalog : ClassifiableCatalog, IHaveId
    {
        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Описание.
        /// </summary>
        public string Description { get; set; }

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
        /// Метод создания объекта, типа «Каталог элементов».
        /// </summary>
        /// <param name="objectId">Идентификатор объекта.</param>
        /// <param name="reference">Ссылка на эталонный объект.</param>
        /// <param name="name">Имя объекта.</param>
        /// <returns>Объект типа «Каталог элементов».</returns>
        public static ElementCatalog Create(int objectId, IdentifiableObject reference, string name)
        {
            // TypeId is set to Catalog, not to a type named after element catalogs; code that
            // distinguishes catalog kinds by TypeId depends on this pairing. Id stays empty and
            // Description null until assigned, and passing a null reference overwrites the default
            // empty IdentifiableObject.
            return new ElementCatalog()
            {
                ObjectId = objectId,
                TypeId = IdentifiableObjectType.Catalog,
                Reference = reference,
                Name = name
            };
        }
    }
}
