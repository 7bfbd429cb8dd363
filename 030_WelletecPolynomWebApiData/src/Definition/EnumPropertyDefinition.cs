using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение свойства типа данных перечисление.
    /// </summary>
    public class EnumPropertyDefinition: PropertyDefinition
    {
        /// <summary>
        /// Список элементов.
        /// </summary>
        public List<EnumPropertyDefinitionItem> Items { get; set; }
    }
}
