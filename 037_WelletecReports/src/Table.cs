/*
 * Keeps a report-page table as a grid of cells indexed [row][column], with matching lists of
 * column widths and row heights, and edits all three together. Merging is stored in the cells
 * themselves. A main cell carries RowSpan or ColumnSpan over 1 with IsMerged false, and each cell
 * it covers has IsMerged set; GetMergingCell walks up and left to find the main cell of any
 * covered cell. Insert and remove operations fix spans and the Row and Column numbers of shifted
 * cells, then move the element bound with _IgnoreSizeChanging set. A resize from outside goes
 * through OnSizeChanged instead, which gives the difference to, or takes it from, the last column
 * and row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Data;
using DataModels = Welletec.Reports.DataModels;

namespace Welletec.Reports
{
    /// <summary>
    /// Represents a table on a report page.
    /// </summary>
    public class Table : PageElement, IMarkableEntity
    {
        #region Private section

        /// <summary>
        /// Cells by row: _Cells[r][c] is the cell at row r and column c, and each inner list holds
        /// one entry per column, so its count matches _Columns.Count.
        /// </summary>
        private readonly List<List<TableCell>> _Cells;
        /// <summary>
        /// Widths of the columns, left to right; each change to this list is paired with a
        /// MoveRightBound call by the same amount.
        /// </summary>
        private readonly List<double> _Columns;
        /// <summary>
        /// Heights of the rows, top to bottom; each change to this list is paired with a
        /// MoveBottomBound call by the same amount.
        /// </summary>
        private readonly List<double> _Rows;
        /// <summary>
        /// Lowest width accepted by InsertColumn and SetColumn, and the floor RecalculateContent
        /// clamps columns to when the table shrinks.
        /// </summary>
        private readonly int _MinColumnWidth = 1;
        private readonly int _MinRowHeight = 1;
        /// <summary>
        /// Set around the table's own bound moves so RecalculateContent returns at once instead of
        /// redistributing a size change the lists already include.
        /// </summary>
        private bool _IgnoreSizeChanging;
        #endregion

        #region Construction

        /// <summary>
        /// Creates a 1x1 table whose single column and row start at size 0 and whose one cell has a
        /// border of 1; these zeros are not checked against _MinColumnWidth or _MinRowHeight.
        /// </summary>
        internal Table(Page page) : base(PageElementType.Table, page)
        {
            _Columns = new List<double>() { 0 };
            _Rows = new List<double>() { 0 };
            _Cells = new List<List<TableCell>>() { new List<TableCell>() { new TableCell(this) { BorderThickness = new Thickness(1) } } };
            // The check keeps an existing BordersStyle attribute instead of adding a duplicate; a
            // newly added one starts at 0.
            if (Attributes.Contains("BordersStyle") == false)
            {
                Attributes.Add("BordersStyle", AttributeValueType.Integer).Value = 0;
            }
            Markers = new MarkerCollection(Page.MarkableEntities, this);
        }

        /// <summary>
        /// Rebuilds the table from its stored model: widths and heights are copied, and each stored
        /// row of cells becomes a list of TableCell objects bound to this table, in the same
        /// nesting ToDataModel writes.
        /// </summary>
        internal Table(DataModels.Table data, Page page)
            : base(data, page)
        {
            _Columns = new List<double>(data.Columns);
            _Rows = new List<double>(data.Rows);
            _Cells = new List<List<TableCell>>(data.Cells.Count);
            foreach (var column in data.Cells)
            {
                var item = new List<TableCell>(column.Count);
                item.AddRange(column.Select(item => new TableCell(item, this)));
                _Cells.Add(item);
            }
            Markers = new MarkerCollection(data.Markers, Page.MarkableEntities, this);
        }

        #endregion

        #region Public members        
        /// <summary>
        /// Gets collection containing table columns.
        /// </summary>
        public IReadOnlyList<double> Columns => _Columns;

        /// <summary>
        /// Gets collection containing table rows
        /// </summary>
        public IReadOnlyList<double> Rows => _Rows;

        /// <summary>
        /// Gets the markers collection of this table.
        /// </summary>
        public MarkerCollection Markers { get; }

        /// <summary>
        /// Table cell access.
        /// </summary>
        /// <param name="row">The number of table row.</param>
        /// <param name="column">The number of table column.</param>
        /// <returns>
        /// The cell at the specified position.
        /// </returns>
        public TableCell this[int row, int column]
        {
            get
            {
                // Bounds are checked against the width and height lists, so a bad index throws
                // ArgumentOutOfRangeException with the offending parameter name.
                if (row < 0 || row >= _Rows.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(row));
                }
                if (column < 0 || column >= _Columns.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(column));
                }

                return _Cells[row][column];
            }
        }

        /// <summary>
        /// Adds a new column to table.
        /// </summary>
        /// <param name="width">New column width.</param>
        public void AddColumn(double width)
        {
            // Appending passes the current count as the index, so no cell needs renumbering; a
            // merged block that ends in the last column is still widened by the left-neighbour
            // check in InsertColumn.
            InsertColumn(_Columns.Count, width);
        }

        /// <summary>
        /// Adds a new row to table.
        /// </summary>
        /// <param name="height">New row height.</param>
        public void AddRow(double height)
        {
            InsertRow(_Rows.Count, height);
        }

        /// <summary>
        /// Inserts a new column to table.
        /// </summary>
        /// <param name="newColumnIndex">New column index.</param>
        /// <param name="width">New column width.</param>
        public void InsertColumn(int newColumnIndex, double width)
        {
            // The width is validated first and a width under 1 throws, while an out-of-range index
            // is clamped to 0..Count rather than rejected.
            if (width < _MinColumnWidth)
            {
                throw new ArgumentOutOfRangeException(nameof(width));
            }
            if (newColumnIndex < 0)
            {
                newColumnIndex = 0;
            }
            if (newColumnIndex > _Columns.Count)
            {
                newColumnIndex = _Columns.Count;
            }
            // Inserting at 0 has no left neighbour, so the new column can never join a merged
            // block.
            var mergeWithLeft = newColumnIndex > 0;
            _Columns.Insert(newColumnIndex, width);
            // _Cells.Count is the row count; each row gets a new bordered cell at the insertion
            // index.
            for (int j = 0; j < _Cells.Count; j++)
            {
                var newCell = new TableCell(this) { Column = newColumnIndex, Row = j, BorderThickness = new Thickness(1) };
                _Cells[j].Insert(newColumnIndex, newCell);
                if (mergeWithLeft)
                {
                    // After the insert, index newColumnIndex - 1 still holds the old left
                    // neighbour. If it belongs to a merged block, the new column joins it: in the
                    // main cell's row the main cell widens by one, and in lower rows the new cell
                    // copies the neighbour's covered flag. Example: main cell (0,0) with RowSpan
                    // 2, insert at column 1: in row 0 the new cell is covered and ColumnSpan
                    // becomes 2; in row 1 it copies IsMerged true from (1,0).
                    var mergeWithCell = _Cells[j][newColumnIndex - 1];
                    if (mergeWithCell.ColumnSpan > 1 || mergeWithCell.RowSpan > 1 || mergeWithCell.IsMerged)
                    {
                        var mainCell = GetMergingCell(mergeWithCell);
                        if (mainCell != null)
                        {
                            if (mainCell.RowSpan > 1 || mainCell.ColumnSpan > 1)
                            {
                                if (mainCell.Row == j)
                                {
                                    newCell.IsMerged = true;
                                    mainCell.ColumnSpan++;
                                }
                                else
                                {
                                    newCell.IsMerged = mergeWithCell.IsMerged;
                                }
                                newCell.RowSpan = mergeWithCell.RowSpan;
                            }
                        }
                    }
                }
                // Cells right of the insert moved one place over, so their stored Column is
                // incremented to match their new list index.
                for (int i = newColumnIndex + 1; i < _Columns.Count; i++)
                {
                    _Cells[j][i].Column++;
                }
            }

            // The width is already in _Columns, so the flag keeps RecalculateContent from adding
            // it to the last column again if moving the bound raises OnSizeChanged.
            _IgnoreSizeChanging = true;
            this.MoveRightBound(width);
            _IgnoreSizeChanging = false;
        }

        /// <summary>
        /// Inserts a new row to table.
        /// </summary>
        /// <param name="newRowIndex">New row index.</param>
        /// <param name="height">New row heigth.</param>
        public void InsertRow(int newRowIndex, double height)
        {
            // Same clamping rule as InsertColumn: the index is pulled into 0..Count and only the
            // height can be rejected.
            if (height < _MinRowHeight)
            {
                throw new ArgumentOutOfRangeException(nameof(height));
            }
            if (newRowIndex < 0)
            {
                newRowIndex = 0;
            }
            if (newRowIndex > _Rows.Count)
            {
                newRowIndex = _Rows.Count;
            }
            var mergeWithTop = newRowIndex > 0;
            _Rows.Insert(newRowIndex, height);
            // The new row is built before it is inserted, so _Cells[newRowIndex - 1] below still
            // refers to the row above the insert point.
            List<TableCell> row = new List<TableCell>();
            for (int i = 0; i < _Columns.Count; i++)
            {
                var newCell = new TableCell(this) { Column = i, Row = newRowIndex, BorderThickness = new Thickness(1) };
                row.Add(newCell);
                if (mergeWithTop)
                {
                    // Mirror of the column case: if the cell above belongs to a merged block, the
                    // new cell joins it. In the main cell's column the main cell grows by one row,
                    // and elsewhere the covered flag is copied. Example: main cell (0,0) with
                    // ColumnSpan 2, insert at row 1: at column 0 RowSpan becomes 2 and the new
                    // cell is covered; at column 1 IsMerged is copied from (0,1).
                    var mergeWithCell = _Cells[newRowIndex - 1][i];
                    if (mergeWithCell.RowSpan > 1 || mergeWithCell.ColumnSpan > 1 || mergeWithCell.IsMerged)
                    {
                        var mainCell = GetMergingCell(mergeWithCell);
                        if (mainCell != null)
                        {
                            if (mainCell.RowSpan > 1 || mainCell.ColumnSpan > 1)
                            {
                                if (i == mainCell.Column)
                                {
                                    mainCell.RowSpan++;
                                    newCell.IsMerged = true;
                                }
                                else
                                {
                                    newCell.IsMerged = mergeWithCell.IsMerged;
                                }
                                newCell.ColumnSpan = mergeWithCell.ColumnSpan;
                            }
                        }
                    }
                }
            }
            _Cells.Insert(newRowIndex, row);
            // Rows below the insert point moved down one, so every cell in them has its Row
            // incremented.
            for (int j = newRowIndex + 1; j < _Rows.Count; j++)
            {
                for (int i = 0; i < _Columns.Count; i++)
                {
                    _Cells[j][i].Row++;
                }
            }

            _IgnoreSizeChanging = true;
            this.MoveBottomBound(height);
            _IgnoreSizeChanging = false;
        }

        /// <summary>
        /// Removes table column.
        /// </summary>
        /// <param name="index">Column index.</param>
        public void RemoveColumn(int index)
        {
            // Unlike insertion, an out-of-range index throws here.
            if (index < 0 || index > _Columns.Count - 1)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            var width = _Columns[index];

            // The width entry is removed first, so from here _Columns.Count is the new column
            // count and the later test deletingCell.Column < _Columns.Count means the removed cell
            // was not in the last column.
            _Columns.RemoveAt(index);
            // Rows are walked bottom-up, so a block's main cell, which sits at or above the cells
            // it covers, is still untouched when GetMergingCell runs for covered cells below it.
            for (int j = _Cells.Count - 1; j >= 0; j--)
            {
                var collection = _Cells[j];
                var deletingCell = collection[index];
                // A covered cell is removed by shrinking the span that reaches over this column.
                // That is the main cell's ColumnSpan in its own row, or in lower rows the
                // ColumnSpan stored on this row's cell in the main cell's column. Spans never drop
                // below 1.
                if (deletingCell.IsMerged)
                {
                    var mainCell = GetMergingCell(deletingCell);
                    if (mainCell != null)
                    {
                        if (mainCell.Row == deletingCell.Row)
                        {
                            mainCell.ColumnSpan = Math.Max(1, mainCell.ColumnSpan - 1);
                        }
                        else
                        {
                            var itemInMainRow = _Cells[deletingCell.Row][mainCell.Column];
                            itemInMainRow.ColumnSpan = Math.Max(1, itemInMainRow.ColumnSpan - 1);
                        }
                    }
                }
                else if (deletingCell.Column < _Columns.Count && deletingCell.ColumnSpan > 1)
                {
                    var cellAfterMerge = collection[index + 1];
                    cellAfterMerge.RowSpan = deletingCell.RowSpan;
                    cellAfterMerge.ColumnSpan = Math.Max(deletingCell.ColumnSpan - 1, 1);
                    cellAfterMerge.IsMerged = false;
                }

                // Removing the cell shifts later cells one place left, so their Column values are
                // decremented to match their new index.
                collection.Remove(deletingCell);
                for (int i = index; i < _Columns.Count; i++)
                {
                    collection[i].Column--;
                }
            }

            _IgnoreSizeChanging = true;
            this.MoveRightBound(-width);
            _IgnoreSizeChanging = false;
        }

        /// <summary>
        /// Removes table row.
        /// </summary>
        /// <param name="index">Row index.</param>
        public void RemoveRow(int index)
        {
            // Same bounds rule as RemoveColumn.
            if (index < 0 || index > _Rows.Count - 1)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            var height = _Rows[index];

            // Columns are walked right to left, so a block's main cell, the leftmost in its block,
            // is handled after the cells it covers in this row, and GetMergingCell can still find
            // it. _Rows keeps its old count until the loop ends.
            for (int i = Columns.Count - 1; i >= 0; i--)
            {
                var deletingCell = _Cells[index][i];
                // If the main cell is in an earlier row, the block loses one row: the main cell's
                // RowSpan in its own column, or elsewhere the RowSpan on the main row's cell at
                // this column. When the main cell is in this same row nothing is done here,
                // because that main cell is reached later in the loop.
                if (deletingCell.IsMerged)
                {
                    var mainCell = GetMergingCell(deletingCell);
                    if (mainCell != null)
                    {
                        if (mainCell.Row != index)
                        {
                            if (mainCell.Column == deletingCell.Column)
                            {
                                mainCell.RowSpan = Math.Max(1, mainCell.RowSpan - 1);
                            }
                            else
                            {
                                var itemInMainColumn = _Cells[mainCell.Row][i];
                                itemInMainColumn.RowSpan = Math.Max(1, itemInMainColumn.RowSpan - 1);
                            }
                        }
                    }
                }
                else if (deletingCell.Row < _Rows.Count - 1 && deletingCell.RowSpan > 1)
                {
                    var cellAfterMerge = _Cells[index + 1][i];
                    cellAfterMerge.RowSpan = Math.Max(deletingCell.RowSpan - 1, 1);
                    cellAfterMerge.ColumnSpan = deletingCell.ColumnSpan;
                    cellAfterMerge.IsMerged = false;
                }

                // Lower rows move up one once _Cells drops this row, so their cells' Row is
                // decremented now.
                for (int j = index + 1; j < _Rows.Count; j++)
                {
                    _Cells[j][i].Row--;
                }
            }

            _Rows.RemoveAt(index);
            _Cells[index].Clear();
            _Cells.RemoveAt(index);

            _IgnoreSizeChanging = true;
            this.MoveBottomBound(-height);
            _IgnoreSizeChanging = false;
        }

        /// <summary>
        /// Changes specified table column width.
        /// </summary>
        /// <param name="index">Column index.</param>
        /// <param name="width">New column width.</param>
        public void SetColumn(int index, double width)
        {
            if (index < 0 || index > _Columns.Count - 1)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            if (width < _MinColumnWidth)
            {
                throw new ArgumentOutOfRangeException(nameof(width));
            }
            // Only the difference moves the bound: setting a column from 40 to 55 moves the right
            // bound by 15 and leaves the other columns as they are.
            double delta = width - _Columns[index];
            _Columns[index] = width;

            _IgnoreSizeChanging = true;
            this.MoveRightBound(delta);
            _IgnoreSizeChanging = false;
            // The loop variable is a row of cells; the cell at this column index in each row
            // raises its Changed event.
            foreach (var columns in _Cells)
            {
                columns[index]?.Update();
            }
        }

        /// <summary>
        /// Changes specified table row height.
        /// </summary>
        /// <param name="index">Row index.</param>
        /// <param name="height">New row height.</param>
        public void SetRow(int index, double height)
        {
            if (index < 0 || index > _Rows.Count - 1)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            if (height < _MinRowHeight)
            {
                throw new ArgumentOutOfRangeException(nameof(height));
            }
            double delta = height - _Rows[index];
            _Rows[index] = height;

            _IgnoreSizeChanging = true;
            this.MoveBottomBound(delta);
            _IgnoreSizeChanging = false;
            // Every cell in the changed row raises Changed.
            foreach (var cell in _Cells[index])
            {
                cell?.Update();
            }
        }

        /// <summary>
        /// Verifies if cell is mergable with its neighboor in inputted direction.
        /// </summary>
        /// <param name="cell">The cell to verify.</param>
        /// <param name="direction">The direction.</param>
        /// <returns></returns>
        public bool CanMergeCell(TableCell cell, Edge direction)
        {
            if (cell == null)
            {
                throw new ArgumentNullException(nameof(cell));
            }
            if (cell.Table != this)
            {
                return false;
            }
            // A covered cell can't start a merge. Left or top, the neighbour may be a covered cell
            // whose main cell starts in the same row or column. Right or bottom, the cell just
            // past this cell's span must itself be uncovered. In every case the spans along the
            // joint must match, so the result stays a rectangle.
            if (cell.IsMerged)
            {
                return false;
            }

            var row = cell.Row;
            var column = cell.Column;
            switch (direction)
            {
                case Edge.Left:
                    {
                        if (column == 0)
                        {
                            return false;
                        }
                        var leftCell = _Cells[row][column - 1];
                        if (leftCell.IsMerged)
                        {
                            var mainLeftCell = GetMergingCell(leftCell);
                            // Example: cell (0,2) with RowSpan 1 beside main (0,0) with ColumnSpan
                            // 2 and RowSpan 1: (0,1) is covered, its main cell is in row 0 with
                            // RowSpan 1, so the merge is allowed.
                            return mainLeftCell.Row == row && mainLeftCell.RowSpan == cell.RowSpan;
                        }
                        else
                        {
                            return leftCell.RowSpan == cell.RowSpan;
                        }
                    }

                case Edge.Top:
                    {
                        if (row == 0)
                        {
                            return false;
                        }
                        var topCell = _Cells[row - 1][column];
                        if (topCell.IsMerged)
                        {
                            var mainTopCell = GetMergingCell(topCell);
                            return mainTopCell.Column == column && mainTopCell.ColumnSpan == cell.ColumnSpan;
                        }
                        else
                        {
                            return topCell.ColumnSpan == cell.ColumnSpan;
                        }
                    }

                case Edge.Right:
                    {
                        // The right neighbour is found past this cell's whole span; when the span
                        // already reaches the last column there is nothing to merge with.
                        if (column + cell.ColumnSpan == _Columns.Count)
                        {
                            return false;
                        }
                        var rightCell = _Cells[row][column + cell.ColumnSpan];
                        return rightCell.IsMerged == false && rightCell.RowSpan == cell.RowSpan;
                    }

                case Edge.Bottom:
                    {
                        if (row + cell.RowSpan == _Rows.Count)
                        {
                            return false;
                        }
                        var bottomCell = _Cells[row + cell.RowSpan][column];
                        return bottomCell.IsMerged == false && bottomCell.ColumnSpan == cell.ColumnSpan;
                    }

                default:
                    return false;
            }
        }

        /// <summary>
        /// Verifies if cell mergable or not.
        /// </summary>
        /// <param name="cell">The cell to verify.</param>
        /// <returns></returns>
        public bool CanUnMergeCell(TableCell cell)
        {
            if (cell == null)
            {
                throw new ArgumentNullException(nameof(cell));
            }
            return cell.IsMerged == false && (cell.RowSpan > 1 || cell.ColumnSpan > 1);
        }

        /// <summary>
        /// Merges specified cell with its neighbor in a inputted <see cref="Edge"/> direction.
        /// </summary>
        /// <param name="cell">Cell to merge.</param>
        /// <param name="direction">An edge where a neighbor is situated.</param>
        public void MergeCellWith(TableCell cell, Edge direction)
        {
            // Invalid merges are ignored without error; callers learn the outcome only through
            // CanMergeCell.
            if (CanMergeCell(cell, direction) == false)
            {
                return;
            }
            var row = cell.Row;
            var column = cell.Column;
            switch (direction)
            {
                case Edge.Left:
                    // Left and top merges grow the neighbouring block's main cell by this cell's
                    // span and mark this cell covered. Right and bottom merges grow this cell by
                    // the neighbour's span and mark the neighbour covered. Example: (0,2) merged
                    // left into main (0,0) with ColumnSpan 2 gives ColumnSpan 3 and covers (0,2).
                    // An absorbed main cell keeps its own span values.
                    var leftCell = _Cells[row][column - 1];
                    if (leftCell.IsMerged)
                    {
                        leftCell = GetMergingCell(leftCell);
                    }
                    leftCell.ColumnSpan += cell.ColumnSpan;
                    cell.IsMerged = true;
                    break;
                case Edge.Top:
                    var topCell = _Cells[row - 1][column];
                    if (topCell.IsMerged)
                    {
                        topCell = GetMergingCell(topCell);
                    }
                    topCell.RowSpan += cell.RowSpan;
                    cell.IsMerged = true;
                    break;

                case Edge.Right:
                    var rightCell = _Cells[row][column + cell.ColumnSpan];
                    cell.ColumnSpan += rightCell.ColumnSpan;
                    rightCell.IsMerged = true;
                    break;
                case Edge.Bottom:
                    var bottomCell = _Cells[row + cell.RowSpan][column];
                    cell.RowSpan += bottomCell.RowSpan;
                    bottomCell.IsMerged = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// UnMerge merged cells.
        /// </summary>
        /// <param name="cell">Cell to unmerge.</param>
        public void UnMerge(TableCell cell)
        {
            // Only an uncovered cell with a span over 1 is accepted; anything else returns without
            // change.
            if (CanUnMergeCell(cell) == false)
            {
                return;
            }

            var row = cell.Row;
            var column = cell.Column;
            var rowSpan = cell.RowSpan;
            var columnSpan = cell.ColumnSpan;

            // Every cell in the block's rectangle, the main cell included, goes back to an
            // unmerged 1x1 cell. Example: main (1,1) with RowSpan 2 and ColumnSpan 3 resets the
            // six cells in rows 1..2 and columns 1..3.
            for (int i = row; i < row + rowSpan; i++)
            {
                for (int j = column; j < column + columnSpan; j++)
                {
                    _Cells[i][j].IsMerged = false;
                    _Cells[i][j].RowSpan = 1;
                    _Cells[i][j].ColumnSpan = 1;
                }
            }
        }

        /// <summary>
        /// Gives merge cell.
        /// </summary>
        /// <param name="cell">Merged cell to search main cell.</param>
        public TableCell GetMergingCell(TableCell cell)
        {
            if (cell == null)
            {
                throw new ArgumentNullException(nameof(cell));
            }
            if (cell.Table != this)
            {
                throw new ArgumentOutOfRangeException(nameof(cell));
            }
            // An uncovered cell is its own main cell. For a covered cell the search tries upward
            // first, then leftward, and returns null if neither finds a block reaching this
            // position.
            if (cell.IsMerged == false)
            {
                return cell;
            }
            var searchedColumn = cell.Column;
            var searchedRow = cell.Row;

            // Walks up the same column past covered cells to the first uncovered one. If its
            // RowSpan reaches down to this row it is the main cell; otherwise the upward search
            // stops. Example: searching from (3,2), cell (1,2) with RowSpan 3 covers rows 1..3 and
            // is returned; with RowSpan 2 it ends at row 2 and the search moves left.
            for (int j = searchedRow - 1; j >= 0; j--)
            {
                var tableCell = _Cells[j][searchedColumn];
                if (tableCell.IsMerged == false)
                {
                    if (j + tableCell.RowSpan - 1 < searchedRow)
                    {
                        break;
                    }
                    return GetMergingCell(tableCell);
                }
            }
            // Otherwise the left neighbour's main cell is taken if its ColumnSpan reaches this
            // column; the call recurses one column at a time. Example: (1,1) covered by main (0,0)
            // spanning 2x2: the upward scan meets only covered (0,1), then (1,0) resolves to
            // (0,0), whose columns 0..1 include column 1.
            if (searchedColumn > 0)
            {
                var upperLeftCell = GetMergingCell(_Cells[searchedRow][searchedColumn - 1]);
                if (upperLeftCell != null && upperLeftCell.Column + upperLeftCell.ColumnSpan - 1 >= searchedColumn)
                {
                    return upperLeftCell;
                }
            }

            return null;
        }

        #endregion

        #region Overriden members
        /// <summary>
        /// Copies base element data, markers, both size lists and each cell's model into a new
        /// DataModels.Table; Cells keeps the row-then-column nesting the data constructor reads
        /// back.
        /// </summary>
        internal override DataModels.PageElement ToDataModel()
        {
            var result = new DataModels.Table();
            ToDataModel(result);
            result.Markers.Capacity = Markers.Count;
            for (int i = 0; i < Markers.Count; i++)
            {
                result.Markers.Add(Markers[i]);
            }
            result.Columns = new List<double>(_Columns);
            result.Rows = new List<double>(_Rows);
            result.Cells.Capacity = _Cells.Count;
            for (int i = 0; i < _Cells.Count; i++)
            {
                var column = _Cells[i];
                var dataColumn = new List<DataModels.TableCell>(column.Count);
                for (int j = 0; j < column.Count; j++)
                {
                    dataColumn.Add(column[j].ToDataModel());
                }
                result.Cells.Add(dataColumn);
            }
            return result;
        }

        /// <summary>
        /// Called when size has been changed.
        /// </summary>
        /// <param name="oldSize">The old size.</param>
        /// <param name="newSize">The new size.</param>
        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            // RecalculateContent runs first, so the width and height lists already match the new
            // size when the base class handles the change.
            this.RecalculateContent(oldSize, newSize);
            base.OnSizeChanged(oldSize, newSize);
        }

        protected override void OnStateChangedOverride()
        {
            base.OnStateChangedOverride();
            // Returning the table to Normal also returns each cell to Normal.
            if (State == StatefulElementState.Normal)
            {
                foreach (var column in _Cells)
                {
                    foreach (var cell in column)
                    {
                        cell.SetState(StatefulElementState.Normal);
                    }
                }
            }
        }

        protected override void OnStateChangingOverride(StatefulElementState newState)
        {
            base.OnStateChangingOverride(newState);
            // Destroying the table destroys each of its cells too.
            if (newState == StatefulElementState.Destroyed)
            {
                foreach (var column in _Cells)
                {
                    foreach (var cell in column)
                    {
                        cell.SetState(StatefulElementState.Destroyed);
                    }
                }
            }
        }
        #endregion

        #region Private members

        private void RecalculateContent(Size oldSize, Size newSize)
        {
            // Skipped while the table moves its own bounds, because those changes are already in
            // the lists.
            if (_IgnoreSizeChanging)
            {
                return;
            }
            _IgnoreSizeChanging = true;
            if (_Columns.Count != 0)
            {
                // All growth goes to the last column. Shrinking starts at the last column and
                // moves left: a column that would end at or below the minimum is set to 1 and the
                // rest of the shrink carries to the next. Example: widths [10, 5], shrink by 8:
                // the last column becomes 1 (taking 4) and the first 10 - 4 = 6, total 7. If every
                // column reaches the minimum, the leftover shrink is not applied.
                var delta = newSize.Width - oldSize.Width;
                if (delta >= 0)
                {
                    _Columns[_Columns.Count - 1] += delta;
                }
                else
                {
                    for (int i = _Columns.Count - 1; i >= 0; i--)
                    {
                        var newWidth = _Columns[i] + delta;
                        if (newWidth > _MinColumnWidth)
                        {
                            _Columns[i] = newWidth;
                            break;
                        }
                        else
                        {
                            delta += _Columns[i] - _MinColumnWidth;
                            _Columns[i] = _MinColumnWidth;
                        }
                    }
                }
            }

            if (Rows.Count != 0)
            {
                // Heights follow the same rule: growth goes to the last row, and shrinking works
                // from the bottom up with each row kept at 1 or more.
                var delta = newSize.Height - oldSize.Height;
                if (delta >= 0)
                {
                    _Rows[_Rows.Count - 1] += delta;
                }
                else
                {
                    for (int i = _Rows.Count - 1; i >= 0; i--)
                    {
                        var newHeight = _Rows[i] + delta;
                        if (newHeight > _MinRowHeight)
                        {
                            _Rows[i] = newHeight;
                            break;
                        }
                        else
                        {
                            delta += _Rows[i] - _MinRowHeight;
                            _Rows[i] = _MinRowHeight;
                        }
                    }
                }
            }
            _IgnoreSizeChanging = false;
        }
        #endregion
    }
}
