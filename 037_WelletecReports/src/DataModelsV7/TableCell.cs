using Welletec.Reports.DataModels;

namespace Welletec.Reports.DataModelsV7
{
    /// <summary>
    /// A cell that covers the range from Column/Row to EndColumn/EndRow.
    /// </summary>
    internal class TableCell
    {
        public TableCell()
        {
            Text = new Welletec.Reports.DataModels.Text();
            DataSource = new ElementDataSource();
            HasBuilderData = false;
            BuilderData = new ElementBuilderData();
            // Unlike Text, the border thickness is settable and may be replaced.
            BorderThickness = new Thickness();
        }

        /// <summary>
        /// Номер колонки, в которой начинается ячейка
        /// </summary>
        public int Column { get; set; } = default!;

        /// <summary>
        /// Номер строки, в которой начинается ячейка
        /// </summary>
        public int Row { get; set; } = default!;

        /// <summary>
        /// Номер колонки, в которой заканчивается ячейка
        /// </summary>
        public int EndColumn { get; set; } = default!;

        /// <summary>
        /// Номер строки, в которой заканчивается ячейка
        /// </summary>
        public int EndRow { get; set; } = default!;

        /// <summary>
        /// Текст, расположенный в ячейке
        /// </summary>
        public Welletec.Reports.DataModels.Text Text { get; }

        /// <summary>
        /// Границы ячейки
        /// </summary>
        public Thickness BorderThickness { get; set; }

        /// <summary>
        /// Источники данных
        /// </summary>
        public ElementDataSource DataSource { get; }

        /// <summary>
        /// Признак того, что есть данные для построения
        /// </summary>
        public bool HasBuilderData { get; set; } = default!;

        /// <summary>
        /// Данные для построения (исходные коды)
        /// </summary>
        public ElementBuilderData BuilderData { get; }
    }
}
