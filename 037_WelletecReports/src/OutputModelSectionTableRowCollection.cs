/*
 * Holds a table's rows and offers index-based Insert and Remove that route through the owning
 * table, which keeps its cell grid in step with the collection. Indexes outside the valid range
 * are clamped to the nearest end instead of throwing. The internal object-based Add, Insert and
 * Remove hide the base members and touch only the collection; the table calls them once its grid
 * has been updated.
 */
using Welletec.Collections;

using System;
using System.Collections.Generic;

namespace Welletec.Reports
{
    public sealed class OutputModelSectionTableRowCollection : ProtectedObservableCollection<OutputModelSectionTableRow>
    {

        internal OutputModelSectionTableRowCollection(OutputModelSectionTable table) : base()
        {

            Table = table ?? throw new ArgumentNullException(nameof(table));

        }


        /// <summary>
        /// Loaded rows enter through base.Add and do not touch the grid; the table creates their
        /// cells afterwards.
        /// </summary>
        internal OutputModelSectionTableRowCollection(List<DataModels.OutputModelSectionTableRow> data, OutputModelSectionTable table) : base()
        {

            if (data == null)
                throw new ArgumentNullException(nameof(data));

            Table = table ?? throw new ArgumentNullException(nameof(table));

            foreach (var item in data)
                base.Add(new OutputModelSectionTableRow(item, table));

        }


        public OutputModelSectionTable Table { get; }


        /// <summary>
        /// Clamps as Insert does, so an index below 0 asks about 0 and one past Count asks about
        /// Count.
        /// </summary>
        public bool CanInsert(int index)
        {
            
            if (index < 0) index = 0;
            else if (index > Count) index = Count;
            
            return Table.CanInsertRow(index);

        }


        /// <summary>
        /// Clamps to the last row, so CanRemove(Count) asks about Count - 1; the answer is false
        /// while only one row exists.
        /// </summary>
        public bool CanRemove(int index)
        {
            
            if (index < 0) index = 0;
            else if (index >= Count) index = Count - 1;
            
            return Table.CanRemoveRow(index);

        }


        /// <summary>
        /// Returns the new row, or null when the table refuses the insert.
        /// </summary>
        public OutputModelSectionTableRow Insert(int index)
        {

            if (index < 0) index = 0;
            else if (index > Count) index = Count;
            
            if (CanInsert(index) == false)
                return null;

            return Table.InsertRow(index);

        }


        /// <summary>
        /// Returns false when the table refuses, which includes the case of a single remaining row.
        /// </summary>
        public bool Remove(int index)
        {
            
            if (index < 0) index = 0;
            else if (index >= Count) index = Count - 1;

            if (CanRemove(index) == false)
                return false;

            return Table.RemoveRow(index);

        }

        
        internal new void Add(OutputModelSectionTableRow item)
        {

            if (item == null)
                throw new ArgumentNullException(nameof(item));

            base.Add(item);

        }


        internal new void Insert(int index, OutputModelSectionTableRow item)
        {

            if (item == null)
                throw new ArgumentNullException(nameof(item));

            base.Insert(index, item);

        }


        internal new bool Remove(OutputModelSectionTableRow item)
        {

            return base.Remove(item);

        }


    }
}
