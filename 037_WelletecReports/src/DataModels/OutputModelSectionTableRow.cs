namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Строка таблицы.
    /// </summary>
    internal class OutputModelSectionTableRow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutputModelSectionTableRow"/> class.
        /// </summary>
        public OutputModelSectionTableRow()
        {
            // Each row gets its own multiplier settings, so editing one row leaves the others
            // unchanged.
            MultiplierSettings = new OutputModelRowMultiplierSettings();
        }

        /// <summary>
        /// Настройки множителей ячейки.
        /// </summary>
        public OutputModelRowMultiplierSettings MultiplierSettings { get; set; } = default!;
    }
}
