namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Отрезок.
    /// </summary>
    internal class Line : PageElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Line"/> class.
        /// </summary>
        public Line()
        {
        }

        /// <summary>
        /// Gets or sets the <see cref="StartEdge"/>.
        /// </summary>
        public LineEdge StartEdge { get; set; } = default!;

        /// <summary>
        /// Gets or sets the <see cref="EndEdge"/>.
        /// </summary>
        public LineEdge EndEdge { get; set; } = default!;

        /// <summary>
        /// Gets/sets Thickness.
        /// </summary>
        public double Thickness { get; set; } = default!;
    }
}
