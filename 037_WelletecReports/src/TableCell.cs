/*
 * Holds one table cell: its grid position and spans, border, text, image, attributes, markers and,
 * for verification documents, template data. The owning Table sets Row and Column and edits the
 * spans and IsMerged flag during merges, inserts and removals. GetSize turns the spans into a size
 * using the table's column widths and row heights. A text or image change puts the cell in the
 * Changed state, which marks the table Changed, while Normal and Destroyed pass down to template
 * data and attributes.
 */
using System;
using DataModels = Welletec.Reports.DataModels;

namespace Welletec.Reports
{
    /// <summary>
    /// Represents a table cell.
    /// </summary>
    public class TableCell : StatefulElement, IMarkableEntity, ITextContainer, IContentContainer, IImageContainer
    {
        #region Private section

        /// <summary>
        /// Index into Table.Columns of the cell's first column; GetSize starts counting widths
        /// here.
        /// </summary>
        private int _Column;

        /// <summary>
        /// Number of columns GetSize adds up from _Column; a new cell starts at 1.
        /// </summary>
        private int _ColumnSpan;

        private int _RowSpan;

        private int _Row;

        private Thickness _BorderThickness;
        #endregion

        #region Construction
        /// <summary>
        /// A new cell starts in the New state at (0,0) with a 1x1 span and zero border; Table then
        /// sets its real position through the object initializer.
        /// </summary>
        internal TableCell(Table table) : base(StatefulElementState.New)
        {
            Table = table ?? throw new ArgumentNullException(nameof(table));

            _Column = 0;
            _Row = 0;
            _ColumnSpan = 1;
            _RowSpan = 1;
            _BorderThickness = new Thickness();

            Text = new Text(this);
            Image = new Image(this, table.Page.Document.FilesManager);
            Attributes = new AttributeCollection(this);
            // Template data is created only when the document is a verification document.
            if (Table.Page.Document.Description.Type == DocumentType.Verification)
            {
                TemplateData = new TableCellTemplateData(this);
            }
            Markers = new MarkerCollection(Table.Page.MarkableEntities, this);
            // Any property change on the text or image marks the cell Changed, and
            // OnStateChangedOverride then marks the table Changed.
            Text.PropertyChanged += (_, _) => SetState(StatefulElementState.Changed);
            Image.PropertyChanged += (_, _) => SetState(StatefulElementState.Changed);
        }


        /// <summary>
        /// A loaded cell starts in the Normal state with every value from the stored model; stored
        /// template data is used when present, otherwise a verification document gets fresh
        /// template data.
        /// </summary>
        internal TableCell(DataModels.TableCell data, Table table) : base(StatefulElementState.Normal)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            Table = table ?? throw new ArgumentNullException(nameof(table));

            _Column = data.Column;
            _Row = data.Row;
            _ColumnSpan = data.ColumnSpan;
            _RowSpan = data.RowSpan;
            IsMerged = data.IsMerged;
            _BorderThickness = data.BorderThickness;
            Text = new Text(data.Text, this);
            Image = new Image(data.Image, this, table.Page.Document.FilesManager);
            Attributes = new AttributeCollection(data.Attributes, this);
            if (data.TemplateData != null)
            {
                TemplateData = new TableCellTemplateData(data.TemplateData, this);
            }
            else if (Table.Page.Document.Description.Type == DocumentType.Verification)
            {
                TemplateData = new TableCellTemplateData(this);
            }
            Markers = new MarkerCollection(data.Markers, Table.Page.MarkableEntities, this);
            Text.PropertyChanged += (_, _) => SetState(StatefulElementState.Changed);
            Image.PropertyChanged += (_, _) => SetState(StatefulElementState.Changed);

        }
        #endregion
        #region Public members

        /// <summary>
        /// Gets or sets thickness of the cell border.
        /// </summary>
        public Thickness BorderThickness
        {
            get => _BorderThickness;
            set
            {
                // Update runs after every assignment, so Changed is raised even when the value is
                // unchanged.
                SetField(ref _BorderThickness, value);
                Update();
            }
        }

        /// <summary>
        /// Gets cell column.
        /// </summary>
        public int Column
        {
            get => _Column;
            // Table updates this after inserts and removals so it equals the cell's index in its
            // row list.
            internal set => SetField(ref _Column, value);
        }

        /// <summary>
        /// Gets and sets cell columns span.
        /// </summary>
        public int ColumnSpan
        {
            get => _ColumnSpan;
            set => SetField(ref _ColumnSpan, value);
        }

        /// <summary>
        /// Gets cell row.
        /// </summary>
        public int Row
        {
            get => _Row;
            internal set => SetField(ref _Row, value);
        }

        /// <summary>
        /// Gets and sets cell rows span.
        /// </summary>
        public int RowSpan
        {
            get => _RowSpan;
            set => SetField(ref _RowSpan, value);
        }

        /// <summary>
        /// Gets a value indicating whether cell is merged.
        /// </summary>
        public bool IsMerged { get; internal set; }

        /// <summary>
        /// Gets a table which contains this cell.
        /// </summary>
        public Table Table { get; }

        /// <summary>
        /// Gets the text object.
        /// </summary>
        public Text Text { get; }

        /// <summary>
        /// Gets the image object.
        /// </summary>
        public Image Image { get; }

        /// <summary>
        /// Gets cell attributes collection.
        /// </summary>
        public AttributeCollection Attributes { get; }

        /// <summary>
        /// Gets data for filling template.
        /// </summary>
        public TableCellTemplateData TemplateData { get; }

        /// <summary>
        /// Gets markers collection of this cell.
        /// </summary>
        public MarkerCollection Markers { get; }

        /// <summary>
        /// Gets cell's width and height.
        /// </summary>
        /// <returns>Cell's size.</returns>
        public Size GetSize()
        {
            // Sums the widths of the columns and the heights of the rows the spans cover. Example:
            // Column 1 with ColumnSpan 2 and widths [10, 20, 30] gives width 50. A span past the
            // last column or row makes the list indexer throw ArgumentOutOfRangeException.
            double width = 0;
            double height = 0;
            for (int column = Column; column < (Column + ColumnSpan); column++)
            {
                width += Table.Columns[column];
            }
            for (int row = Row; row < (Row + RowSpan); row++)
            {
                height += Table.Rows[row];
            }
            return new Size(width, height);
        }

        #endregion

        #region Internal members
        /// <summary>
        /// Copies position, spans, merge flag, content, border, attributes, template data (null
        /// when absent) and markers into a new model.
        /// </summary>
        internal DataModels.TableCell ToDataModel()
        {
            var result = new DataModels.TableCell();
            result.Column = _Column;
            result.Row = _Row;
            result.ColumnSpan = _ColumnSpan;
            result.RowSpan = _RowSpan;
            result.IsMerged = IsMerged;
            result.Text = Text.ToDataModel();
            result.Image = Image.ToDataModel();
            result.BorderThickness = _BorderThickness;
            result.Attributes.Capacity = Attributes.Count;
            for (int i = 0; i < Attributes.Count; i++)
            {
                result.Attributes.Add(Attributes[i].ToDataModel());
            }
            result.TemplateData = TemplateData?.ToDataModel();
            result.Markers.Capacity = Markers.Count;
            for (int i = 0; i < Markers.Count; i++)
            {
                result.Markers.Add(Markers[i]);
            }
            return result;
        }

        internal void Update()
        {
            // Called by the border setter and by Table.SetColumn and SetRow; it only raises the
            // event and leaves the cell's state alone.
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnStateChangingOverride(StatefulElementState newState)
        {
            base.OnStateChangingOverride(newState);
            // Destroying the cell destroys its template data and each attribute.
            if (newState == StatefulElementState.Destroyed)
            {
                TemplateData?.SetState(StatefulElementState.Destroyed);
                foreach (var attribute in Attributes)
                {
                    attribute.SetState(StatefulElementState.Destroyed);
                }
            }
        }

        protected override void OnStateChangedOverride()
        {
            base.OnStateChangedOverride();
            // Changed is passed up to the owning table and goes no further; Normal is passed down
            // to the template data and each attribute.
            if (State == StatefulElementState.Changed)
            {
                Table.SetState(StatefulElementState.Changed);
                return;
            }
            if (State == StatefulElementState.Normal)
            {
                TemplateData?.SetState(StatefulElementState.Normal);
                foreach (var attribute in Attributes)
                {
                    attribute.SetState(StatefulElementState.Normal);
                }
            }
        }

        #endregion

        #region Events
        public event EventHandler Changed;

        #endregion

        #region IContentContainer implementation

        /// <summary>
        /// The content size seen through IContentContainer is the cell's full spanned size.
        /// </summary>
        Size IContentContainer.Size => GetSize();

        #endregion
    }
}
