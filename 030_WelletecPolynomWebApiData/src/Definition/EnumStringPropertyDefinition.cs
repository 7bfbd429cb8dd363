using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение свойства типа данных стринг.
    /// </summary>
    public class EnumStringPropertyDefinition: PropertyDefinition
    {
        /// <summary>
        /// Список элементов.
        /// </summary>
        public List<EnumStringItem> Items { get; set; }
    }
}
