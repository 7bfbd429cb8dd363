/*
 * Marks one row of a section table and carries its multiplier settings, which are the only row
 * data that is persisted. Its position is looked up in the table's Rows on every read. Changed is
 * passed up to the table, and Normal is passed down to the multiplier settings.
 */
using System;

namespace Welletec.Reports
{
    public sealed class OutputModelSectionTableRow : StatefulElement
    {

        internal OutputModelSectionTableRow(OutputModelSectionTable table) : base()
        {

            Table = table ?? throw new ArgumentNullException(nameof(table));

            // The multiplier settings are created with this row as their owner.
            MultiplierSettings = new OutputModelRowMultiplierSettings(this);

        }
        

        /// <summary>
        /// The multiplier settings are rebuilt from the stored data, with this row as their owner.
        /// </summary>
        internal OutputModelSectionTableRow(DataModels.OutputModelSectionTableRow data, OutputModelSectionTable table) : base()
        {
        
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            Table = table ?? throw new ArgumentNullException(nameof(table));

            MultiplierSettings = new OutputModelRowMultiplierSettings(data.MultiplierSettings, this);

        }


        /// <summary>
        /// The value is computed by a search of Rows, so it stays correct after inserts and
        /// removals; merge code in the cells reads it repeatedly.
        /// </summary>
        public int Index => Table.Rows.IndexOf(this);


        public OutputModelSectionTable Table { get; }


        public OutputModelRowMultiplierSettings MultiplierSettings { get; }


        /// <summary>
        /// Only the multiplier settings are written; the row's position comes from its order in the
        /// table's row list.
        /// </summary>
        internal DataModels.OutputModelSectionTableRow ToDataModel()
        {

            return new DataModels.OutputModelSectionTableRow()
            {
                MultiplierSettings = MultiplierSettings.ToDataModel()
            };

        }


        protected override void OnStateChangedOverride()
        {

            base.OnStateChangedOverride();

            switch (State)
            {

                case StatefulElementState.Changed:

                    Table?.SetState(StatefulElementState.Changed);

                    break;
                
                case StatefulElementState.Normal:

                    MultiplierSettings.SetState(StatefulElementState.Normal);
                    
                    break;

            }

        }
        

        protected override void OnStateChangingOverride(StatefulElementState newState)
        {

            base.OnStateChangingOverride(newState);

            // Destroying a row marks its table changed.
            if (newState == StatefulElementState.Destroyed)
                Table?.SetState(StatefulElementState.Changed);

        }

    }
}
