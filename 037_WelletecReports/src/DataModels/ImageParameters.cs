namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Image.
    /// </summary>
    internal class ImageParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageParameters"/> class.
        /// </summary>
        public ImageParameters()
        {
        }

        /// <summary>
        /// Horizontal alignment.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment { get; set; } = default!;

        /// <summary>
        /// Margin.
        /// </summary>
        public Thickness Margin { get; set; } = default!;

        /// <summary>
        /// Stretch.
        /// </summary>
        public Stretch Stretch { get; set; } = default!;

        /// <summary>
        /// Vertical alignment.
        /// </summary>
        public VerticalAlignment VerticalAlignment { get; set; } = default!;
    }
}
