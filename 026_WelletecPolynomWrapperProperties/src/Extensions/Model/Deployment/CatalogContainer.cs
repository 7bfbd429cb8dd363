using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment
{
    /// <summary>
    /// Holds reference-book identifiers as instance properties; each read constructs the Guid from
    /// its fixed string, so every instance and call yields equal values.
    /// </summary>
    public class CatalogContainer
    {
        /// <summary>
        /// Идентификатор справочника "Все свойства"
        /// </summary>
        public Guid AllPropertyDefinitionsId => new Guid("E4A0DA61-4F51-49CE-85A7-5F721651E38F");

        /// <summary>
        /// Идентификатор справочника "Все связи"
        /// </summary>
        public Guid AllLinkDefinitionsId => new Guid("E3298117-2887-4BBD-9CB8-D4A8E1C9FB72");

        /// <summary>
        /// Идентификатор справочника "Все формулы"
        /// </summary>
        public Guid AllFormulasId => new Guid("AD701022-4E39-4062-B7FF-ADAF478CD120");
    }
}
