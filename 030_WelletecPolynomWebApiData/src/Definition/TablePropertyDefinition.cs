using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение свойства типа данных таблица.
    /// </summary>
    public class TablePropertyDefinition: PropertyDefinition
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public TablePropertyDefinition()
        {
        }

        /// <summary>
        /// Коллекция колонок.
        /// </summary>       
        public List<TablePropertyDefinitionColumn> Columns { get; } = new List<TablePropertyDefinitionColumn>();

        /// <summary>
        /// Добавление элемента.
        /// </summary>
        /// <param name="other"> <see cref="TablePropertyDefinitionColumn"/> свойства АК.</param>
        public void Add(TablePropertyDefinitionColumn other)
        {
            // Null columns are silently skipped, so Columns never receives a null through this
            // method; duplicate columns are still appended.
            if (other == null)
            {
                return;
            }

            // Columns is get-only, so this method or direct list access are the only ways to
            // change it after construction.
            this.Columns.Add(other);
            return;
        }
    }
}
