using System.Collections.Generic;

namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Структура таблицы.
    /// </summary>
    internal class OutputModelSectionTable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutputModelSectionTable"/> class.
        /// </summary>
        public OutputModelSectionTable()
        {
            // Cells is a list of rows of cells, kept apart from the Rows and Columns lists.
            Cells = new List<List<OutputModelSectionTableCell>>();
            Rows = new List<OutputModelSectionTableRow>();
            Columns = new List<OutputModelSectionTableColumn>();
        }

        /// <summary>
        /// Строки таблицы(ячейки в строках).
        /// </summary>
        public List<List<OutputModelSectionTableCell>> Cells { get; }

        /// <summary>
        /// Строки.
        /// </summary>
        public List<OutputModelSectionTableRow> Rows { get; }

        /// <summary>
        /// Колонки.
        /// </summary>
        public List<OutputModelSectionTableColumn> Columns { get; }
    }
}
