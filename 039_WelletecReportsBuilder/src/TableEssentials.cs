using System.Collections.Generic;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Реквизиты таблицы отчета.
    /// </summary>
    public class TableEssentials
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        public TableEssentials()
        {
            // The first-row cell list is created empty and has no setter, so it is filled in place
            // and is never null.
            FirstRowCells = new List<TableCellEssentials>();
        }

        /// <summary>
        /// Идентификатор ситуации, сформировавшей первую странку в таблице.
        /// Если таблица занимает только одну страницу, то null.
        /// </summary>
        public string FirstRowSourceId { get; set; }

        /// <summary>
        /// Положение таблицы на странице.
        /// </summary>
        public Rect Rect { get; set; }

        // Хэш таблицы
        /// <summary>
        /// Хэш таблицы
        /// </summary>
        public byte[] Hash { get; set; }

        /// <summary>
        /// Количество строк, записанное в таблицу данными замены.
        /// </summary>
        public int WritedRowsCount { get; set; }

        /// <summary>
        /// Реквизиты ячеек первой строки таблицы отчета.
        /// </summary>
        public List<TableCellEssentials> FirstRowCells { get; }
    }
}
