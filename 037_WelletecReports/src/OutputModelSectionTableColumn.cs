/*
 * Marks one column of a section table and holds no settings of its own; it gives cells a column
 * identity, a position and a way to reach the table. The position is not stored but looked up in
 * the table's Columns on each read. Changed and Destroyed states are both passed on to the table
 * as Changed.
 */
using System;

namespace Welletec.Reports
{
    public sealed class OutputModelSectionTableColumn : StatefulElement
    {

        internal OutputModelSectionTableColumn(OutputModelSectionTable table) : base()
        {
            
            Table = table ?? throw new ArgumentNullException(nameof(table));

        }
        

        /// <summary>
        /// The data object is only checked for null; nothing is read from it.
        /// </summary>
        internal OutputModelSectionTableColumn(DataModels.OutputModelSectionTableColumn data, OutputModelSectionTable table) : base()
        {

            if (data == null)
                throw new ArgumentNullException(nameof(data));

            Table = table ?? throw new ArgumentNullException(nameof(table));

        }


        /// <summary>
        /// The value is computed by a search of Columns, so it follows inserts and removals without
        /// being updated.
        /// </summary>
        public int Index => Table.Columns.IndexOf(this);


        public OutputModelSectionTable Table { get; }


        internal DataModels.OutputModelSectionTableColumn ToDataModel()
        {

            return new DataModels.OutputModelSectionTableColumn();

        }


        protected override void OnStateChangedOverride()
        {

            base.OnStateChangedOverride();

            if (State == StatefulElementState.Changed)
                Table?.SetState(StatefulElementState.Changed);

        }


        protected override void OnStateChangingOverride(StatefulElementState newState)
        {

            base.OnStateChangingOverride(newState);

            if (newState == StatefulElementState.Destroyed)
                Table?.SetState(StatefulElementState.Changed);

        }

    }
}
