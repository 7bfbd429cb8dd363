using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение свойства типа данных интеджер.
    /// </summary>
    public class EnumIntPropertyDefinition: PropertyDefinition
    {
        /// <summary>
        /// Список элементов.
        /// </summary>
        public List<EnumIntItem> Items { get; set; }
    }
}
