using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Представляет промежуточный слой данных для дальнейшего создания электронного отчета, 
    /// а также хранения информации о построенном электронном отчете.
    /// </summary>
    public class IntermediateDataLayer
    {
        /// <summary>
        /// Order matters: tables are kept in the order they were added or inserted.
        /// </summary>
        readonly List<IntermediateTable> _Tables;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="IntermediateDataLayer"/>.
        /// </summary>
        /// <param name="outputModel">Начальная выходная модель документа.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="outputModel"/> имеет значение <see langword="null"/>.
        /// </exception>
        internal IntermediateDataLayer(OutputModel outputModel)
        {
            // The output model is fixed for the layer's lifetime; InsertTable rejects sections
            // from any other model.
            OutputModel = outputModel ?? throw new ArgumentNullException(nameof(outputModel));

            _Tables = [];
        }

        /// <summary>
        /// Возвращает выходную модель документа, связанную с текущим промежуточным слоем данных.
        /// </summary>
        public OutputModel OutputModel { get; }
        /// <summary>
        /// Возвращает промежуточные таблицы, соответствующие начальным таблицам, имеющимся в выходной модели документа.
        /// </summary>
        public IReadOnlyList<IntermediateTable> Tables
        {
            get
            {
                return _Tables.AsReadOnly();
            }
        }

        /// <summary>
        /// Создает и добавляет в конец промежуточного слоя данных новую таблицу для соответствующей таблицы выходной модели документа.
        /// </summary>
        /// <param name="sectionTable">Раздел выходной модели, который является таблицей.</param>
        /// <returns>Если начальная таблица, указанная в <paramref name="sectionTable"/>, принадлежит выходной модели текущего промежуточного слоя данных, 
        /// возвращает созданную промежуточную таблицу. Если же нет – возвращает значение <see langword="null"/>.</returns>
        public IntermediateTable AddTable(OutputModelSectionTable sectionTable)
        {
            // Appends by inserting at the current count.
            return InsertTable(Tables.Count, sectionTable);
        }

        /// <summary>
        /// Создает и добавляет в указанную позицию промежуточного слоя данных новую таблицу для соответствующей таблицы выходной модели документа.
        /// </summary>
        /// <param name="index">Отсчитываемая от нуля позиция, в которую нужно добавить новую таблицу.</param>
        /// <param name="sectionTable">Раздел выходной модели, который является таблицей.</param>
        /// <returns>Если начальная таблица, указанная в <paramref name="sectionTable"/>, принадлежит выходной модели текущего промежуточного слоя данных, 
        /// возвращает созданную промежуточную таблицу. Если же нет – возвращает значение <see langword="null"/>.</returns>
        public IntermediateTable InsertTable(int index, OutputModelSectionTable sectionTable)
        {
            // A section from another output model is rejected with null, not an exception.
            if (sectionTable.Section.OutputModel != OutputModel)
                return null;

            IntermediateTable newTable = new IntermediateTable(this, sectionTable);
            // List.Insert throws if index is negative or greater than the count.
            _Tables.Insert(index, newTable);

            return newTable;
        }

        /// <summary>
        /// Удаляет указанную таблицу из промежуточного слоя данных.
        /// </summary>
        /// <remarks>
        /// Если данный метод вызван для таблицы, не присутствующей в промежуточном слое данных, ничего не происходит.
        /// </remarks>
        /// <param name="table">Таблица, которую нужно удалить.</param>
        public void RemoveTable(IntermediateTable table)
        {
            _Tables.Remove(table);
        }

        /// <summary>
        /// Removes leading tables with no rows and leading rows whose cells are all empty. Only
        /// cells in columns below checkingColumnsCount are checked. It stops at the first row with
        /// content.
        /// </summary>
        internal void ClearEmptyRowsAndTablesAtBeginning(int checkingColumnsCount = int.MaxValue)
        {
            while (true)
            {
                var firstTable = Tables.FirstOrDefault();

                if (firstTable == null)
                    break;

                var firstRow = firstTable.Rows.FirstOrDefault();

                if (firstRow == null)
                {
                    RemoveTable(firstTable);
                    continue;
                }

                // A row with no cells in the checked columns passes All as empty and is removed.
                if (!firstRow.Cells.Where(cell => cell.Column < checkingColumnsCount).All(cell => cell.IsEmpty))
                    break;

                firstTable.RemoveRow(firstRow);
            }
        }
    }
}
