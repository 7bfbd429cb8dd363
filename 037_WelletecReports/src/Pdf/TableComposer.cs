/*
 * Draws a report table at its begin point as a grid of constant-width columns, placing one PDF
 * cell for each unmerged report cell. ComposeTableCell positions a cell by its row, column and
 * spans, with a height summed over the rows it covers. It then fills the cell with a border layer
 * from ComposeTableCellBorders and a content layer from ComposeCellContent. Borders follow the
 * table's BordersStyle attribute and the cell's column position. Content is sized to the spanned
 * area minus half of each opposite border pair.
 */
using System;
using System.Linq;
using Welletec.Pdf;

namespace Welletec.Reports.Pdf
{
    /// <summary>
    /// Таблица
    /// </summary>
    internal class TableComposer : IComposer
    {
        /// <summary>
        /// Таблица
        /// </summary>
        private readonly Table _Table;


        public TableComposer(Table table)
        {
            _Table = table ?? throw new ArgumentNullException(nameof(table));
        }


        public void ComposeTo(IContainer container)
        {
            var rect = _Table.Bounds;

            var x = (float)rect.BeginPoint.X;
            var y = (float)rect.BeginPoint.Y;

            container.PaddingLeft(x)
                     .PaddingTop(y)
                     .Table(table =>
                     {
                         table.ColumnsDefinition(columns =>
                         {
                             // Widths come from Columns, which also bounds the inner loop below.
                             foreach (var column in _Table.Columns)
                                 columns.ConstantColumn((float)column);
                         });

                         for (int i = 0; i < _Table.Rows.Count; i++)
                         {
                             for (int j = 0; j < _Table.Columns.Count; j++)
                             {
                                 // Only cells with IsMerged false are placed. Positions covered by
                                 // another cell's RowSpan or ColumnSpan get no PDF cell of their
                                 // own.
                                 if (_Table[i, j].IsMerged == false)
                                     ComposeTableCell(table.Cell(), _Table[i, j]);
                             }
                         }
                     });
        }

        /// <summary>
        /// Помещает ячейку таблицы в контейнер
        /// </summary>
        /// <param name="pdfCell">Контейнер ячейки таблицы</param>
        /// <param name="reportCell">Ячейка таблицы</param>
        private void ComposeTableCell(ITableCellContainer pdfCell, TableCell reportCell)
        {
            // Height is the sum of the row heights the cell spans: Row 1 with RowSpan 2 over rows
            // [5, 6, 7] gives 6 + 7 = 13.
            var heightCell = reportCell.Table.Rows.Skip(reportCell.Row).Take(reportCell.RowSpan).Sum();

            // Row and Column are zero-based in the report model and passed as index plus one.
            pdfCell.Row((uint)reportCell.Row + 1)
                 .Column((uint)reportCell.Column + 1)
                 .RowSpan((uint)reportCell.RowSpan)
                 .ColumnSpan((uint)reportCell.ColumnSpan)
                 .Height((float)heightCell)
                 .Layers(layers =>
                 {
                     // Content goes into a secondary layer and the borders into the primary layer
                     // of the same cell.
                     ComposeCellContent(layers.Layer(), reportCell);
                     ComposeTableCellBorders(layers.PrimaryLayer(), reportCell);
                 });
        }

        /// <summary>
        /// Помещает границы ячейки таблицы в контейнер
        /// </summary>
        /// <param name="pdfCell">Контейнер ячейки таблицы</param>
        /// <param name="reportCell">Ячейка таблицы</param>
        private void ComposeTableCellBorders(IContainer pdfCell, TableCell reportCell)
        {
            var bordersStyleAttribute = _Table.Attributes["BordersStyle"]?.Value;
            // A null attribute value means BorderStyle.None. Any other value must unbox as
            // BorderStyle, or the cast throws.
            var border = bordersStyleAttribute == null ? BorderStyle.None : (BorderStyle)bordersStyleAttribute;

            var borderLeftThickness = Helpers.MillimetersToThickness(reportCell.BorderThickness.Left);
            var borderTopThickness = Helpers.MillimetersToThickness(reportCell.BorderThickness.Top);
            var borderRightThickness = Helpers.MillimetersToThickness(reportCell.BorderThickness.Right);
            var borderBottomThickness = Helpers.MillimetersToThickness(reportCell.BorderThickness.Bottom);

            // Top and bottom borders are set on the cell itself. Left and right are separate
            // vertical lines, each as thick as the cell's own BorderThickness side.
            pdfCell.BorderTop(borderTopThickness)
                   .BorderBottom(borderBottomThickness)
                   .Layers(layers =>
                   {
                       layers.PrimaryLayer()
                             .AlignLeft()
                             .Element(element =>
                             {
                                 // The left line keeps its full height with no style, in the first
                                 // column, or in the second column under ShowShadow; otherwise it
                                 // is set to height 1.5.
                                 return border == BorderStyle.None || reportCell.Column == 0 || (reportCell.Column == 1 && border == BorderStyle.ShowShadow)
                                        ? element
                                        : element.Height(1.5f);
                             })
                             .LineVertical(borderLeftThickness);

                       layers.Layer()
                             .AlignRight()
                             .TranslateX(borderRightThickness)
                             .Element(element =>
                             {
                                 // The last-column test uses Column + ColumnSpan, so a cell whose
                                 // span reaches the final column counts as last. Column 2 with
                                 // ColumnSpan 2 in a four-column table gives 4, which is not less
                                 // than 4, so that cell keeps a full right line.
                                 return border != BorderStyle.None &&
                                        (reportCell.Column != 0 || border != BorderStyle.ShowShadow) &&
                                        (reportCell.Column + reportCell.ColumnSpan) < reportCell.Table.Columns.Count
                                        ? element.Height(1.5f)
                                        : element;
                             })
                             .LineVertical(borderRightThickness);
                   });
        }

        /// <summary>
        /// Помещает содержимое ячейки таблицы в контейнер
        /// </summary>
        /// <param name="pdfCell">Контейнер ячейки таблицы</param>
        /// <param name="reportCell">Ячейка таблицы</param>
        private void ComposeCellContent(IContainer pdfCell, TableCell reportCell)
        {
            var table = reportCell.Table;

            // Both sizes are summed over the spanned rows and columns, so a cell spanning columns
            // of 20 and 30 is 50 wide before borders.
            var cellHeight = table.Rows.Skip(reportCell.Row).Take(reportCell.RowSpan).Sum();
            var cellWidth = table.Columns.Skip(reportCell.Column).Take(reportCell.ColumnSpan).Sum();

            var borderLeftThickness = Helpers.MillimetersToThickness(reportCell.BorderThickness.Left);
            var borderTopThickness = Helpers.MillimetersToThickness(reportCell.BorderThickness.Top);
            var borderRightThickness = Helpers.MillimetersToThickness(reportCell.BorderThickness.Right);
            var borderBottomThickness = Helpers.MillimetersToThickness(reportCell.BorderThickness.Bottom);

            // Half of each opposite border pair is taken off: 50 wide with a left border of 2 and
            // a right border of 4 leaves 50 - 6 / 2 = 47.
            var availableSpace = new Size(cellWidth - (borderLeftThickness + borderRightThickness) / 2,
                                          cellHeight - (borderTopThickness + borderBottomThickness) / 2);

            pdfCell.Element(e => 
                        {
                            // Right-aligned text is padded in from the right by the right border
                            // width.
                            return reportCell.Text.HorizontalAlignment == HorizontalAlignment.Right
                                   ? e.PaddingRight(borderRightThickness)
                                   : e;
                        })
                   .Element(e =>
                        {
                            // Text height is the larger of line height times line count and the
                            // measured height, so 4 × 3 lines against a measured 10 gives 12.
                            var textHeight = Math.Max(reportCell.Text.LineHeight * reportCell.Text.Lines.Count,
                                                      reportCell.Text.GetSize().Height);

                            // Bottom-aligned text, or text taller than the available height, is
                            // moved up by the bottom border width.
                            return reportCell.Text.VerticalAlignment == VerticalAlignment.Bottom ||
                                    availableSpace.Height < textHeight
                                   ? e.TranslateY(-borderBottomThickness)
                                   : e;
                        })
                   .Layers(layers =>
                   {
                       // The primary layer stays empty. The image and the text each get a layer
                       // limited to availableSpace.
                       layers.PrimaryLayer();
                       layers.Layer()
                             .Image(reportCell.Image, availableSpace);
                       layers.Layer()
                             .Text(reportCell.Text, availableSpace);
                   });
        }
    }
}
