using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Представляет строку таблицы в промежуточном слое данных, записи в ячейки которой используются для формирования эл. отчета.
    /// </summary>
    public class IntermediateTableRow
    {
        readonly List<IntermediateTableCell> _Cells;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="IntermediateTableRow"/>.
        /// </summary>
        /// <param name="table">Таблица промежуточного слоя данных, которой принадлежит создаваемая строка.</param>
        /// <param name="sectionTableRow">Строка начальной таблицы выходной модели документа.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="table"/> имеет значение <see langword="null"/>.
        /// <para>- или -</para>
        /// <paramref name="sectionTableRow"/> имеет значение <see langword="null"/>.
        /// </exception>
        internal IntermediateTableRow(IntermediateTable table, OutputModelSectionTableRow sectionTableRow)
        {
            Table = table ?? throw new ArgumentNullException(nameof(table));
            SectionTableRow = sectionTableRow ?? throw new ArgumentNullException(nameof(sectionTableRow));

            _Cells = [];
        }

        /// <summary>
        /// Возвращает ячейки, содержащиеся в текущей строке промежуточной таблицы.
        /// </summary>
        public IReadOnlyList<IntermediateTableCell> Cells 
        {
            get
            {
                return _Cells.AsReadOnly();
            }
        }
        /// <summary>
        /// Возвращает таблицу промежуточного слоя данных, которой принадлежит текущая строка.
        /// </summary>
        public IntermediateTable Table { get; }


        /// <summary>
        /// Возвращает строку начальной таблицы выходной модели документа, установленные параметры которой по умолчанию используются
        /// для ячеек текущей строки, в которые записывается текст и/или изображение.
        /// </summary>
        public OutputModelSectionTableRow SectionTableRow { get; }

        /// <summary>
        /// Returns null for a cell from another row, a merged cell, or a column that already has a
        /// cell, so each column is used at most once.
        /// </summary>
        internal IntermediateTableCell AddCell(OutputModelSectionTableCell tableCell)
        {
            if (tableCell.Row != SectionTableRow || tableCell.IsMerged || _Cells.Any(item => item.Column == tableCell.Column.Index))
                return null;

            IntermediateTableCell newCell = new IntermediateTableCell(this, tableCell);
            _Cells.Add(newCell);

            return newCell;
        }
    }
}
