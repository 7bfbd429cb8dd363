using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение свойства типа данных дабл.
    /// </summary>
    public class EnumDoublePropertyDefinition : PropertyDefinition
    {
        /// <summary>
        /// Список элементов.
        /// </summary>
        public List<EnumDoubleItem> Items { get; set; }
    }
}
