namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Реквизиты ячейки таблицы отчета.
    /// </summary>
    public class TableCellEssentials
    {
        /// <summary>
        /// Номер колонки,являющейся объединением, в котором находится ячейка.
        /// -1, если ячейка не находится в объединении.
        /// </summary>
        public int Column { get; set; }

        /// <summary>
        /// Текст ячейки.
        /// </summary>
        public string Text { get; set; }
    }
}
