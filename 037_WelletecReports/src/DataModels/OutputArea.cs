using System.Collections.Generic;

namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Представляет <see cref="OutputArea"/>.
    /// </summary>
    internal class OutputArea : PageElement
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="OutputArea"/>.
        /// </summary>
        public OutputArea()
        {
            // Column widths and row heights. Both lists can be replaced through their setters.
            Columns = new List<double>();
            Rows = new List<double>();
        }

        /// <summary>
        /// Gets/sets the columns.
        /// </summary>
        public List<double> Columns { get; set; } = default!;

        /// <summary>
        /// Gets/sets the rows.
        /// </summary>
        public List<double> Rows { get; set; } = default!;
    }
}
