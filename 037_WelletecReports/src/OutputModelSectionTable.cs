/*
 * Keeps a report section's table as a grid of cells indexed by row and column, together with the
 * Rows and Columns collections it owns and keeps in step with that grid. The collections' public
 * Insert and Remove call the protected internal methods here. Each of those methods edits the
 * nested cell list first and then the collection, whose CollectionChanged event marks the table
 * Changed. State flows both ways: Changed is pushed up to the section, and Normal is pushed down
 * to every row, column and cell. ToDataModel and the internal constructor convert the table to and
 * from the persisted data model.
 */
using Welletec.Reports.DataModels;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Reports
{
    public class OutputModelSectionTable : StatefulElement
    {

        /// <summary>
        /// A new table starts with one row, one column and one cell, so the indexer has a cell at
        /// [0, 0] from creation.
        /// </summary>
        public OutputModelSectionTable(OutputModelSection section) : base()
        {

            Section = section ?? throw new ArgumentNullException(nameof(section));

            _Cells = new List<List<OutputModelSectionTableCell>>();
            
            Rows = new OutputModelSectionTableRowCollection(this);
            Columns = new OutputModelSectionTableColumnCollection(this);

            var row = new OutputModelSectionTableRow(this);
            var col = new OutputModelSectionTableColumn(this);
            
            Rows.Add(row);
            Columns.Add(col);
            
            // The row and column are added through the collections' internal Add, which leaves
            // _Cells untouched, so the matching cell has to be added here by hand.
            _Cells.Add(new List<OutputModelSectionTableCell> { new OutputModelSectionTableCell(row, col) });

            // The handlers are attached only after the starting row and column exist, so building
            // the table does not mark it Changed; later inserts and removals do.
            Rows.CollectionChanged += (_, _) => SetState(StatefulElementState.Changed);
            
            Columns.CollectionChanged += (_, _) => SetState(StatefulElementState.Changed);

        }


        /// <summary>
        /// Rebuilds a table from persisted data. data.Cells must hold at least Rows.Count lists of
        /// at least Columns.Count cells each, or the list indexing below throws.
        /// </summary>
        internal OutputModelSectionTable(DataModels.OutputModelSectionTable data, OutputModelSection section) : base()
        {

            if (data == null)
                throw new ArgumentNullException(nameof(data));

            Section = section ?? throw new ArgumentNullException(nameof(section));

            _Cells = new List<List<OutputModelSectionTableCell>>();
            
            Rows = new OutputModelSectionTableRowCollection(data.Rows, this);
            Columns = new OutputModelSectionTableColumnCollection(data.Columns, this);

            for (int i = 0; i < Rows.Count; i++)
            {
                
                // Each inner list holds one row's cells in column order, so _Cells[i][j] pairs
                // with Rows[i] and Columns[j].
                var colCells = new List<OutputModelSectionTableCell>();
                _Cells.Add(colCells);

                for (int j = 0; j < Columns.Count; j++)
                {

                    var cell = new OutputModelSectionTableCell(data.Cells[i][j], Rows[i], Columns[j]);
                    
                    colCells.Add(cell);

                }

            }

            // When the data has no rows, the loop adds nothing, and the table gets the same
            // starting row, column and cell as a new one.
            if (!Rows.Any())
            {

                var row = new OutputModelSectionTableRow(this);
                var col = new OutputModelSectionTableColumn(this);

                Rows.Add(row);
                Columns.Add(col);

                _Cells.Add(new List<OutputModelSectionTableCell> { new OutputModelSectionTableCell(row, col) });

            }

            Rows.CollectionChanged += (_, _) => SetState(StatefulElementState.Changed);
            
            Columns.CollectionChanged += (_, _) => SetState(StatefulElementState.Changed);

        }


        public OutputModelSection Section { get; }
        

        public OutputModelSectionTableRowCollection Rows { get; }


        public OutputModelSectionTableColumnCollection Columns { get; }


        /// <summary>
        /// Both positions are checked against the collections' current counts before the grid is
        /// read. An out-of-range value throws ArgumentOutOfRangeException naming that argument.
        /// </summary>
        public OutputModelSectionTableCell this[int rindex, int cindex]
        {
            get
            {

                if (rindex < 0 || rindex > Rows.Count - 1)
                    throw new ArgumentOutOfRangeException(nameof(rindex));

                if (cindex < 0 || cindex > Columns.Count - 1)
                    throw new ArgumentOutOfRangeException(nameof(cindex));

                return _Cells[rindex][cindex];

            }
        }


        internal DataModels.OutputModelSectionTable ToDataModel()
        {

            var data = new DataModels.OutputModelSectionTable();

            // Columns carry no data of their own, so only their number is recorded, as empty data
            // objects.
            data.Columns.AddRange(Columns.Select(_ => new DataModels.OutputModelSectionTableColumn()));
            data.Rows.AddRange(Rows.Select(row => row.ToDataModel()));
            // Cells are written row by row in grid order, which the loading constructor reads back
            // as data.Cells[i][j].
            data.Cells.AddRange(_Cells.Select(row => row.Select(cell => cell.ToDataModel()).ToList()));

            return data;

        }


        /// <summary>
        /// Adds a column at index (0 to Columns.Count, where Columns.Count appends) and returns it.
        /// A new cell is created for each row. If the new column lands inside a horizontally merged
        /// run, the new cell joins that run as a merged follower and the run's head widens by one.
        /// </summary>
        protected internal OutputModelSectionTableColumn InsertColumn(int index)
        {

            if (index < 0 || index > Columns.Count)
                throw new ArgumentOutOfRangeException(nameof(index));

            var newCol = new OutputModelSectionTableColumn(this);
            var newCells = new List<OutputModelSectionTableCell>();
            // An insert at either end cannot split a run, so merge handling is skipped there; at
            // index 0 there is also no cell to the left to read.
            var isNotFirstOrLast = index != 0 && index != Columns.Count;
            var i = 0;

            foreach (var row in _Cells)
            {

                // _Cells and Rows are walked in parallel, and i is the position of the current
                // row.
                var cell = CreateCell(Rows[i], newCol);
                newCells.Add(cell);

                if (isNotFirstOrLast)
                {

                    var prevCell = row[index - 1];

                    // The insertion point is inside a run when the cell to its left heads a run,
                    // or when both that cell and the cell now at index are merged followers.
                    if (prevCell.ColumnSpan > 1 || (prevCell.IsMerged && row[index].IsMerged))
                    {

                        var mergingCell = prevCell.GetMergingCell();

                        // Worked case: a head at column 1 with ColumnSpan 3 covers columns 1 to 3.
                        // Inserting at index 2 gives 3 >= 2 - 1, so the new cell is merged and the
                        // span becomes 4. Inserting at index 4 finds column 3 merged but column 4
                        // not, so the branch is skipped.
                        if (mergingCell.ColumnSpan >= index - mergingCell.Column.Index)
                        {

                            cell.IsMerged = true;

                            // The head's span is widened only once per row, by the row whose cells
                            // are being processed.
                            if (mergingCell.Row.Index == i)
                                mergingCell.ColumnSpan += 1;

                        }

                    }

                }

                i++;

            }

            // Every new cell is worked out before any row changes. The merge checks above read
            // row[index] and Column.Index, and both would shift once a cell or column is inserted.
            var j = 0;

            foreach (var row in _Cells)
            {
                row.Insert(index, newCells[j]);
                j++;
            }
            
            // The column is added last; this raises CollectionChanged, which marks the table
            // Changed.
            Columns.Insert(index, newCol);

            return newCol;

        }
        
        
        /// <summary>
        /// Adds a row at index with one fresh, unmerged cell per column. Merges only run along a
        /// row, so no existing run needs adjusting.
        /// </summary>
        protected internal OutputModelSectionTableRow InsertRow(int index)
        {

            if (index < 0 || index > Rows.Count)
                throw new ArgumentOutOfRangeException(nameof(index));

            var newRow = new OutputModelSectionTableRow(this);
            var cells = Columns.Select(col => CreateCell(newRow, col)).ToList();

            _Cells.Insert(index, cells);

            Rows.Insert(index, newRow);
            
            return newRow;

        }
        
        
        /// <summary>
        /// Any index from 0 to Columns.Count is accepted; merged runs impose no restriction.
        /// </summary>
        protected internal bool CanInsertColumn(int index)
        {

            if (index < 0 || index > Columns.Count)
                return false;

            return true;

        }
        
        
        protected internal bool CanInsertRow(int index)
        {

            if (index < 0 || index > Rows.Count)
                return false;

            return true;

        }

        
        /// <summary>
        /// Removal is refused for the last remaining column, so the table keeps at least one
        /// column.
        /// </summary>
        protected internal bool CanRemoveColumn(int index)
        {

            if (index < 0 || index >= Columns.Count)
                return false;
            
            if (Columns.Count == 1)
                return false;

            return true;

        }
        
        
        /// <summary>
        /// The same rule holds for rows: the final row cannot be removed.
        /// </summary>
        protected internal bool CanRemoveRow(int index)
        {

            if (index < 0 || index >= Rows.Count)
                return false;
            
            if (Rows.Count == 1)
                return false;
            
            return true;

        }


        /// <summary>
        /// Deletes the column at index from every row, repairing merges first. A merged follower
        /// shrinks its head's span by one. A run's head hands the run to the cell on its right,
        /// which becomes the new head with one less span. CanRemoveColumn is not checked here;
        /// Columns.Remove checks it before calling.
        /// </summary>
        protected internal bool RemoveColumn(int index)
        {

            if (index < 0 || index >= Columns.Count)
                return false;

            var col = Columns[index];

            for (int i = _Cells.Count - 1; i >= 0; i--)
            {

                var row = _Cells[i];

                var cell = row[index];

                if (cell.IsMerged)
                {

                    var mergingCell = cell.GetMergingCell();

                    if (mergingCell.Row == cell.Row)
                        mergingCell.ColumnSpan -= 1;
                }
                else if (cell.ColumnSpan > 1)
                {

                    // Example: a head at index 2 with ColumnSpan 3 turns the follower at index 3
                    // into a head with span 2. That head covers old columns 3 and 4, which become
                    // 2 and 3 once this column is gone.
                    var nextCell = row[index + 1];

                    nextCell.ColumnSpan = cell.ColumnSpan - 1;
                    // Clearing IsMerged keeps the span just set, because the setter resets
                    // ColumnSpan only when a cell is merged.
                    nextCell.IsMerged = false;

                }
                
                _Cells[i].Remove(cell);

            }
            
            Columns.Remove(col);
            
            return true;

        }


        /// <summary>
        /// Deletes the row and its whole cell list. No merge repair is needed because runs never
        /// cross rows.
        /// </summary>
        protected internal bool RemoveRow(int index)
        {

            if (index < 0 || index >= Rows.Count)
                return false;

            var row = Rows[index];

            for (int i = Columns.Count - 1; i >= 0; i--)
            {
                
                var cell = _Cells[index][i];
                _Cells[index].Remove(cell);

            }

            _Cells.RemoveAt(index);
            
            Rows.Remove(row);

            return true;

        }
        
        
        /// <summary>
        /// Changed travels up to the owning section. A return to Normal is cascaded down to every
        /// column, row and cell.
        /// </summary>
        protected override void OnStateChangedOverride()
        {

            base.OnStateChangedOverride();

            switch (State)
            {

                case StatefulElementState.Changed:

                    Section?.SetState(StatefulElementState.Changed);

                    break;

                case StatefulElementState.Normal:

                    foreach (var c in Columns)
                        c.SetState(StatefulElementState.Normal);

                    foreach (var r in Rows)
                        r.SetState(StatefulElementState.Normal);

                    foreach (var c in _Cells.SelectMany(item => item))
                        c.SetState(StatefulElementState.Normal);

                    break;

            }

        }


        /// <summary>
        /// Destroying the table also moves its section to Destroyed.
        /// </summary>
        protected override void OnStateChangingOverride(StatefulElementState newState)
        {

            base.OnStateChangingOverride(newState);

            if (newState == StatefulElementState.Destroyed)
                Section?.SetState(StatefulElementState.Destroyed);

        }
        
        
        private OutputModelSectionTableCell CreateCell(OutputModelSectionTableRow row, OutputModelSectionTableColumn col)
        {
            return new OutputModelSectionTableCell(row, col);
        }


        /// <summary>
        /// Row-major cell grid: one inner list per row, each as long as Columns, kept in the same
        /// order as Rows and Columns.
        /// </summary>
        private readonly List<List<OutputModelSectionTableCell>> _Cells;

    }
}
