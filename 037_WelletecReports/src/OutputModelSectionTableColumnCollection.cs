/*
 * Holds a table's columns and offers index-based Insert and Remove that go through the owning
 * table, so the cell grid and merge spans change together with the collection. Out-of-range
 * indexes are clamped rather than rejected. The internal Add, Insert and Remove that take a column
 * object hide the base members and change only the collection; the table calls them after updating
 * its grid.
 */
using Welletec.Collections;

using System;
using System.Collections.Generic;

namespace Welletec.Reports
{
    public sealed class OutputModelSectionTableColumnCollection : ProtectedObservableCollection<OutputModelSectionTableColumn>
    {

        internal OutputModelSectionTableColumnCollection(OutputModelSectionTable table) : base()
        {

            Table = table ?? throw new ArgumentNullException(nameof(table));

        }


        /// <summary>
        /// Columns loaded here go in through base.Add, which does not touch the grid; the table
        /// builds the cells afterwards.
        /// </summary>
        internal OutputModelSectionTableColumnCollection(List<DataModels.OutputModelSectionTableColumn> data, OutputModelSectionTable table) : base()
        {

            if (data == null)
                throw new ArgumentNullException(nameof(data));

            Table = table ?? throw new ArgumentNullException(nameof(table));

            foreach (var item in data)
                base.Add(new OutputModelSectionTableColumn(item, table));

        }


        public OutputModelSectionTable Table { get; }


        /// <summary>
        /// Clamps as Insert does: -2 becomes 0, and Count + 5 becomes Count, which appends.
        /// </summary>
        public bool CanInsert(int index)
        {
            
            if (index < 0) index = 0;
            else if (index > Count) index = Count;
            
            return Table.CanInsertColumn(index);

        }


        /// <summary>
        /// Clamps to the last column, so CanRemove(Count) asks about Count - 1; the table refuses
        /// when only one column remains.
        /// </summary>
        public bool CanRemove(int index)
        {
            
            if (index < 0) index = 0;
            else if (index >= Count) index = Count - 1;

            return Table.CanRemoveColumn(index);

        }


        /// <summary>
        /// Returns the new column, or null when the table refuses the insert.
        /// </summary>
        public OutputModelSectionTableColumn Insert(int index)
        {

            if (index < 0) index = 0;
            else if (index > Count) index = Count;

            if (CanInsert(index) == false)
                return null;

            return Table.InsertColumn(index);

        }


        /// <summary>
        /// Returns false when the table refuses, for example when a single column is left.
        /// </summary>
        public bool Remove(int index)
        {

            if (index < 0) index = 0;
            else if (index >= Count) index = Count - 1;

            if (CanRemove(index) == false)
                return false;

            return Table.RemoveColumn(index);

        }


        internal new void Add(OutputModelSectionTableColumn item)
        {

            if (item == null)
                throw new ArgumentNullException(nameof(item));

            base.Add(item);

        }


        internal new void Insert(int index, OutputModelSectionTableColumn item)
        {

            if (item == null)
                throw new ArgumentNullException(nameof(item));

            base.Insert(index, item);

        }


        internal new bool Remove(OutputModelSectionTableColumn item)
        {

            return base.Remove(item);

        }


    }
}
