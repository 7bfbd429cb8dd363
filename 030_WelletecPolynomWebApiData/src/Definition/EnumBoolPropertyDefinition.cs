using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение свойства типа данных бул.
    /// </summary>
    public class EnumBoolPropertyDefinition: PropertyDefinition
    {
        /// <summary>
        /// Список элементов.
        /// </summary>
        public List<EnumBoolItem> Items { get; set; }
    }
}
