/*
 * Holds the numbering settings of one output model: an enabled flag, start, increment, column,
 * minimum digit count and two flags. It is built either with fixed defaults or from a stored data
 * model, and ToDataModel writes it back to that data model. Every setter goes through the
 * inherited SetField. When this element enters the Changed state it passes Changed on to its
 * owning OutputModel, which in turn marks its template data changed.
 */
using System;
using DataModels = Welletec.Reports.DataModels;

namespace Welletec.Reports
{
    public class Numerator : StatefulElement
    {
        private int _Column;
        private int _DigitsMinCount;
        private int _Increment;
        private bool _IsEnabled;
        private int _Start;
        private bool _UseServiceSymbolOnFollowingLines;
        private bool _IsTablesEndToEndNumberingEnabled;


        /// <summary>
        /// Defaults for a model built from scratch: numbering is enabled, starts at 1, steps by 1,
        /// uses column 0 and DigitsMinCount 2, UseServiceSymbolOnFollowingLines is on and
        /// end-to-end table numbering is off. A null owner throws before any field is set.
        /// </summary>
        public Numerator(OutputModel owner)
        {
            Owner = owner ?? throw new ArgumentNullException(nameof(owner));
            _IsEnabled = true;
            _Start = 1;
            _Increment = 1;
            _Column = 0;
            _DigitsMinCount = 2;
            _UseServiceSymbolOnFollowingLines = true;
            _IsTablesEndToEndNumberingEnabled = false;
        }

        /// <summary>
        /// Copies every stored value as is, with no range check, so a zero or negative Start or
        /// Increment coming from data is kept. data is checked before owner, so when both are null
        /// the exception names data.
        /// </summary>
        public Numerator(DataModels.Numerator data, OutputModel owner)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            Owner = owner ?? throw new ArgumentNullException(nameof(owner));
            _IsEnabled = data.IsEnabled;
            _Start = data.Start;
            _Increment = data.Increment;
            _Column = data.Column;
            _DigitsMinCount = data.DigitsMinCount;
            _UseServiceSymbolOnFollowingLines = data.UseServiceSymbolOnFollowingLines;
            _IsTablesEndToEndNumberingEnabled = data.IsTablesEndToEndNumberingEnabled;
        }


        public OutputModel Owner { get; }

        public int Column
        {
            get
            {
                return _Column;
            }

            set
            {
                SetField(ref _Column, value);
            }
        }

        public int DigitsMinCount
        {
            get
            {
                return _DigitsMinCount;
            }

            set
            {
                SetField(ref _DigitsMinCount, value);
            }
        }

        public int Increment
        {
            get
            {
                return _Increment;
            }

            set
            {
                SetField(ref _Increment, value);
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }

            set
            {
                SetField(ref _IsEnabled, value);
            }
        }

        public int Start
        {
            get
            {
                return _Start;
            }

            set
            {
                SetField(ref _Start, value);
            }
        }

        public bool UseServiceSymbolOnFollowingLines
        {
            get
            {
                return _UseServiceSymbolOnFollowingLines;
            }

            set
            {
                SetField(ref _UseServiceSymbolOnFollowingLines, value);
            }
        }

        public bool IsTablesEndToEndNumberingEnabled
        {
            get
            {
                return _IsTablesEndToEndNumberingEnabled;
            }

            set
            {
                SetField(ref _IsTablesEndToEndNumberingEnabled, value);
            }
        }


        /// <summary>
        /// Builds a new data object with all seven settings, the reverse of the data constructor,
        /// so a round trip through both keeps every value.
        /// </summary>
        internal DataModels.Numerator ToDataModel()
        {
            return new DataModels.Numerator
            {
                Column = _Column,
                Increment = _Increment,
                Start = _Start,
                IsEnabled = _IsEnabled,
                DigitsMinCount = _DigitsMinCount,
                UseServiceSymbolOnFollowingLines = _UseServiceSymbolOnFollowingLines,
                IsTablesEndToEndNumberingEnabled = IsTablesEndToEndNumberingEnabled,
            };
        }

        /// <summary>
        /// Only a move into Changed is passed up; other states stay local. The owner's own handler
        /// then forwards Changed to its template data.
        /// </summary>
        protected override void OnStateChangedOverride()
        {
            if (State == StatefulElementState.Changed)
            {
                Owner.SetState(StatefulElementState.Changed);
            }
        }
    }
}
