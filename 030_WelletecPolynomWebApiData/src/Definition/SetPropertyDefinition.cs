using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение свойства типа данных множество.
    /// </summary>
    public class SetPropertyDefinition: PropertyDefinition
    {
        /// <summary>
        /// Список элементов множества.
        /// </summary>
        public List<SetPropertyDefinitionItem> Items { get; set; }
    }
}
