using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Представляет таблицу в промежуточном слое данных, которая может быть заполнена текстом и изображениями
    /// для дальнейшего создания электронного отчета.
    /// </summary>
    public class IntermediateTable
    {
        /// <summary>
        /// The rows of the table in order. Each row holds at most one cell per column.
        /// </summary>
        readonly List<IntermediateTableRow> _Rows;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="IntermediateTable"/>.
        /// </summary>
        /// <param name="dataLayer">Промежуточный слой данных, которому принадлежит создаваемая таблица.</param>
        /// <param name="sectionTable">Начальная таблица выходной модели документа.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="dataLayer"/> имеет значение <see langword="null"/>.
        /// <para>- или -</para>
        /// <paramref name="sectionTable"/> имеет значение <see langword="null"/>.
        /// </exception>
        internal IntermediateTable(IntermediateDataLayer dataLayer, OutputModelSectionTable sectionTable)
        {
            DataLayer = dataLayer ?? throw new ArgumentNullException(nameof(dataLayer));
            SectionTable = sectionTable ?? throw new ArgumentNullException(nameof(sectionTable));

            _Rows = [];
        }

        /// <summary>
        /// Возвращает промежуточный слой данных, которому принадлежит текущая таблица.
        /// </summary>
        public IntermediateDataLayer DataLayer { get; }

        /// <summary>
        /// Получает или задает значение, определяющее, 
        /// что следующая страница отчета (если текущая страница содержит часть таблицы), при построении должна начинаться с новой страницы.
        /// </summary>
        public bool IsNewPageRequired { get; set; }

        /// <summary>
        /// Возвращает значение, определяющее, является ли данная таблица неразрывной.
        /// </summary>
        /// <seealso cref="OutputModelSectionTable.IsUnbreakable"/>
        public bool IsUnbreakable { get; internal set; }
        /// <summary>
        /// Возвращает строки, содержащие ячейки, которые могут быть заполнены текстом и изображениями
        /// для построения отчета.
        /// </summary>
        public IReadOnlyList<IntermediateTableRow> Rows
        {
            get
            {
                return _Rows.AsReadOnly();
            }
        }

        /// <summary>
        /// Возвращает начальную таблицу выходной модели документа.
        /// </summary>
        public OutputModelSectionTable SectionTable { get; }
        /// <summary>
        /// Возвращает или задает объект технологического процесса, в котором находится этот объект создаваемой таблицы по данным промежуточного слоя.
        /// </summary>
        public ProcessableObject SourceObject { get; internal set; }

        /// <summary>
        /// Создает и добавляет в конец таблицы промежуточного слоя данных новую строку для соответствующей строки начальной таблицы выходной модели документа.
        /// </summary>
        /// <param name="sectionTableRow">Начальная строка выходной модели документа.</param>
        /// <returns>Если начальная строка, указанная в <paramref name="sectionTableRow"/>, принадлежит начальной таблице, указанной в текущей промежуточной таблице, 
        /// возвращает созданную промежуточную строку таблицы. Если же нет – возвращает значение <see langword="null"/>.</returns>
        public IntermediateTableRow AddRow(OutputModelSectionTableRow sectionTableRow)
        {
            // Appends by inserting at the current count.
            return InsertRow(Rows.Count, sectionTableRow);
        }

        /// <summary>
        /// Создает и добавляет в указанную позицию таблицы промежуточного слоя данных новую строку для соответствующей строки начальной таблицы выходной модели документа.
        /// </summary>
        /// <param name="index">Отсчитываемая от нуля позиция, в которую нужно добавить новую строку.</param>
        /// <param name="sectionTableRow">Начальная строка выходной модели документа.</param>
        /// <returns>Если начальная строка, указанная в <paramref name="sectionTableRow"/>, принадлежит начальной таблице, указанной в текущей промежуточной таблице, 
        /// возвращает созданную промежуточную строку таблицы. Если же нет – возвращает значение <see langword="null"/>.</returns>
        public IntermediateTableRow InsertRow(int index, OutputModelSectionTableRow sectionTableRow)
        {
            // A row from another source table is rejected with null.
            if (sectionTableRow.Table != SectionTable)
                return null;

            IntermediateTableRow newRow = new IntermediateTableRow(this, sectionTableRow);
            foreach (var col in SectionTable.Columns)
            {
                // One cell is requested per source column. AddCell skips merged cells, so a row
                // can end up with fewer cells than columns.
                newRow.AddCell(SectionTable[sectionTableRow.Index, col.Index]);
            }

            // Throws for an index outside 0..count, after the row's cells are already built.
            _Rows.Insert(index, newRow);

            return newRow;
        }

        /// <summary>
        /// Удаляет указанную строку из таблицы промежуточного слоя данных.
        /// </summary>
        /// <remarks>
        /// Если данный метод вызван для строки, не содержащейся в таблице промежуточного слоя данных, ничего не происходит.
        /// </remarks>
        /// <param name="row">Строка, которую нужно удалить.</param>
        public void RemoveRow(IntermediateTableRow row)
        {
            _Rows.Remove(row);
        }
    }
}
