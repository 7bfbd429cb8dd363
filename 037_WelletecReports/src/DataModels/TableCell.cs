/*
 * Describes one table cell: its grid position and span, a merge flag, text, image, border,
 * padding, attributes, optional template data and markers.
 */
using System.Collections.Generic;

namespace Welletec.Reports.DataModels
{
    internal class TableCell
    {
        public TableCell()
        {
            Column = 0;
            // Spans start at 1, so a new cell covers only its own column 0 and row 0.
            ColumnSpan = 1;
            Row = 0;
            RowSpan = 1;
            IsMerged = false;
            Text = new Text();
            Image = new Image();
            BorderThickness = new Thickness();
            Padding = new Thickness();
            Attributes = [];
            // TemplateData stays null unless it is set. Unlike Rectangle, the border here starts
            // as a default Thickness.
            TemplateData = null;
            Markers = [];
        }

        public int Column { get; set; }
        public int ColumnSpan { get; set; }
        public int Row { get; set; }
        public int RowSpan { get; set; }
        public bool IsMerged { get; set; }
        public Text Text { get; set; }
        public Image Image { get; set; }
        public Thickness BorderThickness { get; set; }
        public Thickness Padding { get; set; }
        /// <summary>
        /// Attributes and Markers have no setter, so both lists are created once and edited in
        /// place.
        /// </summary>
        public List<Attribute> Attributes { get; }
        public TableCellTemplateData TemplateData { get; set; }
        public List<string> Markers { get; }
    }
}
