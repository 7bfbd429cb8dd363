namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Ячейка таблицы.
    /// </summary>
    internal class OutputModelSectionTableCell
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutputModelSectionTableCell"/> class.
        /// </summary>
        public OutputModelSectionTableCell()
        {
            Expression = string.Empty;
            // A cell spans one column by default.
            ColumnSpan = 1;
            SkipIfLineIsEmpty = false;
            TextParameters = new TextParameters();
            ImageParameters = new ImageParameters();
            // The fill script starts empty, never null.
            FillScript = new ScriptFunction();
        }

        /// <summary>
        /// Gets or sets the expression.
        /// </summary>
        public string Expression { get; set; } = default!;

        /// <summary>
        /// Gets or sets the column span.
        /// </summary>
        public int ColumnSpan { get; set; } = default!;

        /// <summary>
        /// Gets or sets a value indicating whether the cell is merged.
        /// </summary>
        public bool IsMerged { get; set; } = default!;

        /// <summary>
        /// Gets or sets a value indicating whether the cell is skipped if the line is empty.
        /// </summary>
        public bool SkipIfLineIsEmpty { get; set; } = default!;

        /// <summary>
        /// Настройки параметров текста.
        /// </summary>
        public TextParameters TextParameters { get; set; } = default!;

        /// <summary>
        /// Настройки параметров изображения.
        /// </summary>
        public ImageParameters ImageParameters { get; set; } = default!;

        /// <summary>
        /// Script, выполняемый перед обработкой объекта при выводе.
        /// </summary>
        public ScriptFunction FillScript { get; set; } = default!;
    }
}
