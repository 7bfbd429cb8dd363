namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Колонка таблицы.
    /// </summary>
    internal class OutputModelSectionTableColumn
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutputModelSectionTableColumn"/> class.
        /// </summary>
        public OutputModelSectionTableColumn()
        {
        }
    }
}
