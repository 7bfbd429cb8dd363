using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Welletec.Pdf;

/// <summary>
/// A table cell: its 1-based row and column and the rows and columns it spans.
/// </summary>
public interface ITableCellContainer : IContainer
{
}

internal sealed class TableCellElement : ContainerElement, ITableCellContainer
{
    internal int Row, Column, RowSpan = 1, ColumnSpan = 1;
}

/// <summary>
/// Cells placed on a grid of fixed-width columns. A row is as tall as its tallest cell (a cell
/// spanning rows adds what it lacks to its last row). Rows are not split: rows that do not fit
/// move to the next page, and a cell is drawn on the page of its first row.
/// </summary>
internal sealed class TableElement : Element
{
    internal readonly List<float> Columns = [];
    internal readonly List<TableCellElement> Cells = [];
    private int _CurrentRow;

    private void Place()
    {
        int row = 1, column = 1;
        foreach (var cell in Cells)
        {
            cell.Row = cell.Row > 0 ? cell.Row : row;
            cell.Column = cell.Column > 0 ? cell.Column : column;
            row = cell.Row;
            column = cell.Column + cell.ColumnSpan;
            if (column > Columns.Count)
            {
                row++;
                column = 1;
            }
        }
    }

    private float CellWidth(TableCellElement cell) => Columns.Skip(cell.Column - 1).Take(cell.ColumnSpan).Sum();

    private float CellLeft(TableCellElement cell) => Columns.Take(cell.Column - 1).Sum();

    internal float[] RowHeights()
    {
        Place();
        var rowCount = Cells.Count == 0 ? 0 : Cells.Max(cell => cell.Row + cell.RowSpan - 1);
        var heights = new float[rowCount];
        foreach (var cell in Cells.OrderBy(cell => cell.Row + cell.RowSpan))
        {
            var plan = cell.Measure(new Size(CellWidth(cell), Size.Max));
            var height = plan.IsWrap ? 0 : plan.Height;
            var spanned = 0f;
            for (var row = cell.Row; row < cell.Row + cell.RowSpan - 1; row++)
            {
                spanned += heights[row - 1];
            }
            var last = cell.Row + cell.RowSpan - 2;
            heights[last] = Math.Max(heights[last], height - spanned);
        }
        return heights;
    }

    /// <summary>
    /// Index after the last row (0-based) that fits below the current row in the given height.
    /// </summary>
    private int LastFittingRow(float[] heights, float availableHeight)
    {
        var end = _CurrentRow;
        float total = 0;
        while (end < heights.Length && Fits(total + heights[end], availableHeight))
        {
            total += heights[end];
            end++;
        }
        return end;
    }

    internal override SpacePlan Measure(Size available)
    {
        var width = Columns.Sum();
        if (!Fits(width, available.Width))
        {
            return SpacePlan.Wrap();
        }
        var heights = RowHeights();
        if (_CurrentRow >= heights.Length)
        {
            return SpacePlan.Full(width, 0);
        }
        var end = LastFittingRow(heights, available.Height);
        if (end == _CurrentRow)
        {
            return SpacePlan.Wrap();
        }
        var height = heights.Skip(_CurrentRow).Take(end - _CurrentRow).Sum();
        return end == heights.Length ? SpacePlan.Full(width, height) : SpacePlan.Partial(width, height);
    }

    internal override void Draw(SKCanvas canvas, Size available)
    {
        var heights = RowHeights();
        var end = LastFittingRow(heights, available.Height);
        if (end == _CurrentRow)
        {
            // Not even one row fits an empty space: the rest is drawn here, clipped.
            end = heights.Length;
        }
        foreach (var cell in Cells.Where(cell => cell.Row - 1 >= _CurrentRow && cell.Row - 1 < end))
        {
            var top = heights.Skip(_CurrentRow).Take(cell.Row - 1 - _CurrentRow).Sum();
            var height = heights.Skip(cell.Row - 1).Take(cell.RowSpan).Sum();
            canvas.Save();
            canvas.Translate(CellLeft(cell), top);
            cell.Draw(canvas, new Size(CellWidth(cell), height));
            canvas.Restore();
        }
        _CurrentRow = end;
    }

    internal override void Reset()
    {
        _CurrentRow = 0;
        Cells.ForEach(cell => cell.Reset());
    }
}

public class TableColumnsDefinitionDescriptor
{
    internal TableColumnsDefinitionDescriptor(TableElement table) => Table = table;

    internal TableElement Table { get; }

    public void ConstantColumn(float width, Unit? unit = null) => Table.Columns.Add(Units.ToPage(width, unit));
}

public class TableDescriptor
{
    internal TableDescriptor(TableElement table) => Table = table;

    internal TableElement Table { get; }

    public void ColumnsDefinition(Action<TableColumnsDefinitionDescriptor> handler) => handler(new TableColumnsDefinitionDescriptor(Table));

    public ITableCellContainer Cell()
    {
        var cell = new TableCellElement();
        Table.Cells.Add(cell);
        return cell;
    }
}

public static class TableExtensions
{
    public static void Table(this IContainer container, Action<TableDescriptor> handler)
    {
        var table = container.Attach(new TableElement());
        handler(new TableDescriptor(table));
    }

    public static ITableCellContainer Row(this ITableCellContainer cell, uint row)
    {
        ((TableCellElement)cell).Row = (int)row;
        return cell;
    }

    public static ITableCellContainer Column(this ITableCellContainer cell, uint column)
    {
        ((TableCellElement)cell).Column = (int)column;
        return cell;
    }

    public static ITableCellContainer RowSpan(this ITableCellContainer cell, uint rows)
    {
        ((TableCellElement)cell).RowSpan = (int)Math.Max(1, rows);
        return cell;
    }

    public static ITableCellContainer ColumnSpan(this ITableCellContainer cell, uint columns)
    {
        ((TableCellElement)cell).ColumnSpan = (int)Math.Max(1, columns);
        return cell;
    }
}
