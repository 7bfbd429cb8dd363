/*
 * Draws an output area as a grid of fixed-size cells placed at the area's begin point. ComposeTo
 * defines one constant column per Columns entry and visits every row and column index. For each
 * cell, ComposeTableCell takes the size from the matching Rows and Columns entries and draws top
 * and bottom borders one stroke thick. It also draws left and right vertical lines, whose heights
 * depend on the BordersStyle attribute and the cell's column position.
 */
using System;
using Welletec.Pdf;

namespace Welletec.Reports.Pdf
{
    /// <summary>
    /// Выходная область
    /// </summary>
    internal class OutputAreaComposer : IComposer
    {
        /// <summary>
        /// Выходная область
        /// </summary>
        private readonly OutputArea _OutputArea;

        /// <summary>
        /// Толщина линии границы
        /// </summary>
        private static readonly float _StrokeThickness = Helpers.OnePixelInMillimeters;


        public OutputAreaComposer(OutputArea outputArea)
        {
            _OutputArea = outputArea ?? throw new ArgumentNullException(nameof(outputArea));
        }


        /// <summary>
        /// Помещает вывод в контейнер
        /// </summary>
        /// <param name="container">Контейнер</param>
        public void ComposeTo(IContainer container)
        {
            var rect = _OutputArea.Bounds;

            var x = (float)rect.BeginPoint.X;
            var y = (float)rect.BeginPoint.Y;

            container.PaddingLeft(x)
                     .PaddingTop(y)
                     .Table(table =>
            {
                table.ColumnsDefinition(columns =>
                {
                    // Column widths come straight from Columns, and Columns.Count also sets how
                    // many cells each row receives in the loop below.
                    foreach (var column in _OutputArea.Columns)
                        columns.ConstantColumn((float)column);

                });

                for (int i = 0; i < _OutputArea.Rows.Count; i++)
                {
                    for (int j = 0; j < _OutputArea.Columns.Count; j++)
                        ComposeTableCell(table.Cell(), i, j);
                }
            });
        }

        /// <summary>
        /// Помещает ячейку выходного отчёта в контейнер
        /// </summary>
        /// <param name="pdfCell">Контейнер ячейки таблицы</param>
        /// <param name="rowIndex">Индекс ячейки в строке</param>
        /// <param name="columnIndex">Индекс ячейки в столбце</param>
        private void ComposeTableCell(ITableCellContainer pdfCell, int rowIndex, int columnIndex)
        {
            // A null lookup result means BorderStyle.None. A non-null value must be a boxed
            // BorderStyle, or the unboxing cast throws.
            var bordersStyleAttribute = _OutputArea.Attributes["BordersStyle"]?.Value;
            var border = bordersStyleAttribute == null ? BorderStyle.None : (BorderStyle)bordersStyleAttribute;

            var cellHeight = _OutputArea.Rows[rowIndex];
            var cellWidth = _OutputArea.Columns[columnIndex];
            // The loop indexes are zero-based, while Row and Column receive index plus one.
            pdfCell.Row((uint)rowIndex + 1)
                   .Column((uint)columnIndex + 1)
                   .Height((float)cellHeight)
                   .Width((float)cellWidth)
                   .BorderTop(_StrokeThickness)
                   .BorderBottom(_StrokeThickness)
                   .Layers(layers =>
                   {
                       layers.PrimaryLayer()
                             .AlignLeft()
                             .Element(element =>
                             {
                                 // The left line keeps its full height with no border style, in
                                 // the first column, or in the second column under ShowShadow.
                                 // Every other case sets it to height 1.5.
                                 return border == BorderStyle.None || columnIndex == 0 || (columnIndex == 1 && border == BorderStyle.ShowShadow)
                                        ? element
                                        : element.Height(1.5f);
                             })
                             .LineVertical(_StrokeThickness);

                       // The right line is shifted right by one stroke width, which is the shared
                       // _StrokeThickness.
                       layers.Layer()
                             .AlignRight()
                             .TranslateX(_StrokeThickness)
                             .Element(element =>
                             {
                                 // The right line is set to height 1.5 unless the style is None,
                                 // the cell is in the first column under ShowShadow, or it is in
                                 // the last column. With three columns and a style other than None
                                 // and ShowShadow, column 0 gets a full left line and a height-1.5
                                 // right line, and column 2 gets the reverse.
                                 return border != BorderStyle.None && 
                                        (columnIndex != 0 || border != BorderStyle.ShowShadow) &&
                                        columnIndex != _OutputArea.Columns.Count - 1
                                        ? element.Height(1.5f)
                                        : element;
                             })
                             .LineVertical(_StrokeThickness);
                   });
        }
    }
}
