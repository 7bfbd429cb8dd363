using System.Collections.Generic;

namespace Welletec.Reports.DataModelsV7
{
    /// <summary>
    /// A grid table. Cells point into Columns and Rows by index.
    /// </summary>
    internal class Table : GraphicElement
    {
        public Table()
        {
            Columns = new List<double>();
            Rows = new List<double>();
            Cells = new List<TableCell>();
        }

        /// <summary>
        /// Границы таблицы
        /// </summary>
        public int Borders { get; set; } = default!;

        /// <summary>
        /// Ширины столбцов
        /// </summary>
        public List<double> Columns { get; }

        /// <summary>
        /// Высоты строк
        /// </summary>
        public List<double> Rows { get; }

        /// <summary>
        /// Ячейки
        /// </summary>
        public List<TableCell> Cells { get; }
    }
}
