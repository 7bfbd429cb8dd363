using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Каталог определений свойств.
    /// </summary>
    public class PropertyDefinitionCatalog: ClassifiableCatalog, IHaveId
    {
        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Id { get; set; } = string.Empty;
    }
}
