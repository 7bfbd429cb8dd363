namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Numerator.
    /// </summary>
    public class Numerator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Numerator"/> class.
        /// </summary>
        public Numerator()
        {
            // The defaults number lines 1, 2, 3 and so on, with at least two digits, in column 0.
            IsEnabled = true;
            Start = 1;
            Increment = 1;
            // With two minimum digits and start 1, the first number comes out as 01.
            DigitsMinCount = 2;
            Column = 0;
            UseServiceSymbolOnFollowingLines = true;
            // End-to-end numbering across tables is off by default.
            IsTablesEndToEndNumberingEnabled = false;
        }

        /// <summary>
        /// Gets or sets the column by numerator index.
        /// </summary>
        public int Column { get; set; }

        /// <summary>
        /// Gets or sets the minimum number of digits in the number.
        /// </summary>
        public int DigitsMinCount { get; set; }

        /// <summary>
        /// Gets or sets the increment.
        /// </summary>
        public int Increment { get; set; }

        /// <summary>
        /// Gets or sets true if enabled; otherwise, false.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the start.
        /// </summary>
        public int Start { get; set; }

        /// <summary>
        /// Gets or sets true if use service symbol on following lines; otherwise, false.
        /// </summary>
        public bool UseServiceSymbolOnFollowingLines { get; set; }

        /// <summary>
        /// Сквозная нумерациия таблиц включена
        /// </summary>
        public bool IsTablesEndToEndNumberingEnabled { get; set; }
    }
}
