/*
 * Represents one cell of a section table: its expression, its text and image formatting, a fill
 * script, and its part in horizontal merges within its row. A merged run is a head cell whose
 * ColumnSpan counts the columns it covers, followed by cells with IsMerged set and a span of 1.
 * GetMergingCell walks left from any follower to find the head, and MergeWith and UnMerge adjust
 * spans and flags together. Edits to the parameter objects mark the cell Changed, and a Changed
 * cell marks its table Changed.
 */
using Welletec.Data;
using Welletec.Reports.DataModels;

using System;

namespace Welletec.Reports
{
    public class OutputModelSectionTableCell : StatefulElement
    {

        /// <summary>
        /// A new cell is a standalone head with span 1, not merged, with an empty expression and a
        /// default fill script.
        /// </summary>
        public OutputModelSectionTableCell(OutputModelSectionTableRow row, OutputModelSectionTableColumn column) : base()
        {
        
            Row = row ?? throw new ArgumentNullException(nameof(row));
            Column = column ?? throw new ArgumentNullException(nameof(column));
            
            _Expression = string.Empty;
            _ColumnSpan = 1;
            _SkipIfLineIsEmpty = false;

            TextParameters = new TextParameters() { LineHeight = 7 };
            ImageParameters = new ImageParameters();

            // The parameter objects report edits through PropertyChanged. Forwarding them as
            // Changed lets an edit reach the table and the section.
            TextParameters.PropertyChanged += (_, _) => SetState(StatefulElementState.Changed);
            ImageParameters.PropertyChanged += (_, _) => SetState(StatefulElementState.Changed);

            FillScript = CreateFillScript(null);

        }
        

        /// <summary>
        /// Span and merge flag are taken from the data as stored; nothing here checks them against
        /// the neighbouring cells.
        /// </summary>
        internal OutputModelSectionTableCell(DataModels.OutputModelSectionTableCell data, OutputModelSectionTableRow row, OutputModelSectionTableColumn column) : base()
        {
        
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            Row = row ?? throw new ArgumentNullException(nameof(row));
            Column = column ?? throw new ArgumentNullException(nameof(column));
            
            _Expression = data.Expression;
            _ColumnSpan = data.ColumnSpan;
            _IsMerged = data.IsMerged;
            _SkipIfLineIsEmpty = data.SkipIfLineIsEmpty;

            TextParameters = new TextParameters(data.TextParameters);
            ImageParameters = new ImageParameters(data.ImageParameters);

            TextParameters.PropertyChanged += (_, _) => SetState(StatefulElementState.Changed);
            ImageParameters.PropertyChanged += (_, _) => SetState(StatefulElementState.Changed);

            FillScript = CreateFillScript(data.FillScript);

        }


        public OutputModelSectionTableRow Row { get; }
        

        public OutputModelSectionTableColumn Column { get; }


        /// <summary>
        /// The table is reached through the row.
        /// </summary>
        public OutputModelSectionTable Table => Row.Table;
        
        
        public string Expression
        {
            get => _Expression;
            // A null value is stored as an empty string, so Expression never returns null.
            set => SetField(ref _Expression, value ?? string.Empty);
        }
        

        public int ColumnSpan
        {
            get => _ColumnSpan;
            // The setter is limited to this assembly and subclasses; within this code only the
            // merge operations and the table's column edits change the span.
            protected internal set => SetField(ref _ColumnSpan, value);
        }
        

        public bool SkipIfLineIsEmpty
        {
            get => _SkipIfLineIsEmpty;
            set => SetField(ref _SkipIfLineIsEmpty, value);
        }
        
        
        public bool IsMerged
        {
            
            get => _IsMerged;
            
            // Merging a cell resets its span to 1, so a head that is merged into another run gives
            // up its own span. MergeWith relies on this after it has added that span to the new
            // head.
            protected internal set
            {
                
                if (_IsMerged == value) return;

                SetField(ref _IsMerged, value);

                if (value)
                    ColumnSpan = 1;
            }
            
        }

        
        public TextParameters TextParameters { get; }
        
        
        public ImageParameters ImageParameters { get; }


        public ScriptFunction FillScript { get; }
        

        /// <summary>
        /// Decides whether MergeWith(direction) would act, and a follower can never start a merge.
        /// Left needs only a column to the left, because MergeWith joins whatever run that
        /// neighbour belongs to. Right looks past this cell's own run, at column cindex +
        /// ColumnSpan, and that cell must be a head. Example: a head at column 1 with span 2 in a
        /// 3-column table reaches 3 == Columns.Count and returns false. Any other Edge returns
        /// false.
        /// </summary>
        public bool CanMergeWith(Edge direction)
        {

            if (IsMerged)
                return false;

            var rindex = Row.Index;
            var cindex = Column.Index;

            // A negative index means the row or column is not found in the table's collections.
            if (rindex < 0 || cindex < 0)
                return false;

            var table = Row.Table;
            
            switch (direction)
            {

                case Edge.Left:

                    if (cindex == 0) return false;

                    return true;

                case Edge.Right:

                    if (cindex + ColumnSpan == table.Columns.Count) return false;

                    var rightCell = table[rindex, cindex + ColumnSpan];
                    
                    return rightCell.IsMerged == false;

                default:

                    return false;

            }

        }


        /// <summary>
        /// Only a head that spans more than one column can be split.
        /// </summary>
        public bool CanUnMerge()
        {
            
            return IsMerged == false && ColumnSpan > 1;

        }
        
        
        /// <summary>
        /// Returns the head of this cell's run. That is the cell itself when it is not merged;
        /// otherwise the left neighbour is asked recursively. The neighbour's head is accepted only
        /// if its span reaches this column. Example: a head at column 1 with span 3, asked from
        /// column 3, gives 1 + 3 &gt; 3. A follower at column 0, or one the head found does not
        /// cover, yields null.
        /// </summary>
        public OutputModelSectionTableCell GetMergingCell()
        {
            
            var table = Row.Table;
            
            if (IsMerged == false)
                return this;

            var cindex = Column.Index;
            var rindex = Row.Index;

            if (cindex <= 0)
                return null;

            var cell = table[rindex, cindex - 1].GetMergingCell();
            
            if (cell != null && cell.Column.Index + cell.ColumnSpan > cindex)
                return cell;

            return null;

        }


        /// <summary>
        /// Does nothing when CanMergeWith refuses. Left: the neighbour, or the head of the
        /// neighbour's run, adds this cell's span, and this cell becomes a follower; a head at 0
        /// with span 2 and this cell at 2 gives span 3. Right: this cell adds the right cell's
        /// span, and that cell becomes a follower. Followers of either absorbed head still resolve
        /// to the new head through GetMergingCell.
        /// </summary>
        public void MergeWith(Edge direction)
        {

            if (CanMergeWith(direction) == false)
                return;

            var rindex = Row.Index;
            var cindex = Column.Index;
            
            var table = Column.Table;

            switch (direction)
            {

                case Edge.Left:

                    var mergingCell = table[rindex, cindex - 1];

                    if (mergingCell.IsMerged)
                        mergingCell = mergingCell.GetMergingCell();

                    mergingCell.ColumnSpan += ColumnSpan;
                    
                    IsMerged = true;
                    
                    break;
                
                case Edge.Right:
                
                    var rightCell = table[rindex, cindex + ColumnSpan];

                    ColumnSpan += rightCell.ColumnSpan;
                    
                    rightCell.IsMerged = true;

                    break;

            }

        }

        
        /// <summary>
        /// Clears IsMerged on every column the run covers, starting with the head itself, which is
        /// already unmerged and so unchanged. It then resets the head's span to 1, so each former
        /// follower becomes a head of span 1. Example: a head at column 2 with span 3 frees columns
        /// 3 and 4.
        /// </summary>
        public void UnMerge()
        {

            if (CanUnMerge() == false)
                return;

            var cindex = Column.Index;
            var table = Row.Table;

            for (int i = cindex; i <= cindex + ColumnSpan - 1; i++)
                table[Row.Index, i].IsMerged = false;
                
            ColumnSpan = 1;

        }

        
        internal DataModels.OutputModelSectionTableCell ToDataModel()
        {

            return new DataModels.OutputModelSectionTableCell()
            {
                Expression = _Expression,
                ColumnSpan = _ColumnSpan,
                SkipIfLineIsEmpty = _SkipIfLineIsEmpty,
                IsMerged = IsMerged,
                FillScript = FillScript.ToDataModel(),
                TextParameters = TextParameters.ToDataModel(),
                ImageParameters = ImageParameters.ToDataModel()
            };

        }
        
        
        /// <summary>
        /// Changed is passed up to the table; Normal is passed down to the fill script.
        /// </summary>
        protected override void OnStateChangedOverride()
        {

            base.OnStateChangedOverride();

            if (State == StatefulElementState.Changed)
                Table?.SetState(StatefulElementState.Changed);

            if (State == StatefulElementState.Normal)
                FillScript.SetState(StatefulElementState.Normal);

        }


        /// <summary>
        /// A destroyed cell marks its table Changed and destroys its fill script.
        /// </summary>
        protected override void OnStateChangingOverride(StatefulElementState newState)
        {

            base.OnStateChangingOverride(newState);

            if (newState == StatefulElementState.Destroyed)
            {
                
                Table?.SetState(StatefulElementState.Changed);
                FillScript.SetState(StatefulElementState.Destroyed);

            }

        }

        
        /// <summary>
        /// Builds a system script named Fill with return type void and three type/name argument
        /// pairs. Only the body is taken from stored data, so any stored name or argument list is
        /// rebuilt here.
        /// </summary>
        private ScriptFunction CreateFillScript(DataModels.ScriptFunction data)
        {
            
            var func = new DataModels.ScriptFunction() { Name = "Fill", ReturnType = "void" };

            func.Arguments.Add(new Tuple<string, string>("OutputModelSectionTableCell", "sectionTableCell"));
            func.Arguments.Add(new Tuple<string, string>("ProcessableObject", "obj"));
            func.Arguments.Add(new Tuple<string, string>("IntermediateTableCell", "intermediateTableCell"));

            if (data != null)
                func.Body = data.Body;

            func.IsSystem = true;
            
            return new ScriptFunction(func, this);

        }
        

        private string _Expression;
        
        /// <summary>
        /// Columns covered by this cell as a run head; a cell that gets merged has it reset to 1.
        /// </summary>
        private int _ColumnSpan;

        private bool _SkipIfLineIsEmpty;

        private bool _IsMerged;

    }
}
