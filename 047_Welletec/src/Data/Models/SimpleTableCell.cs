using Welletec.Data.ComInterop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace Welletec.Data.Models
{
    /// <summary>
    /// A cell in a merged area is either a merging cell (IsMerged false) that holds the
    /// RowSpan/ColumnSpan of the whole block, or a covered cell (IsMerged true, spans forced to 1)
    /// that has to be resolved through GetMergingCell.
    /// </summary>
    public class SimpleTableCell : ObservableObject, ISimpleTableCell
    {
        #region Constructors and destructor

        /// <summary>
        /// Создает новый объект SimpleTableCell.
        /// </summary>
        /// <param name="row">Родительская строка.</param>
        /// <param name="col">Родительский столбец.</param>
        /// <exception cref="ArgumentNullException">row или col равны null.</exception>
        protected internal SimpleTableCell(SimpleTableRow row, SimpleTableColumn col)
        {
            if (row == null)
                throw new ArgumentNullException(nameof(row));
            if (col == null)
                throw new ArgumentNullException(nameof(col));

            Id = string.Empty;
            _Style = null;
            _RowSpan = 1;
            _ColumnSpan = 1;
            Row = row;
            Column = col;
            _Value = string.Empty;
        }

        /// <summary>
        /// Создает новый объект SimpleTableCell по сериализованному представлению.
        /// </summary>
        /// <param name="data">Сериализованное представление в виде byte[].</param>
        /// <param name="row">Родительская строка.</param>
        /// <param name="col">Родительский столбец.</param>
        /// <exception cref="ArgumentNullException">data, row или col равны null.</exception>
        /// <exception cref="FormatException">Данные data представляют неверный формат.</exception>
        protected internal SimpleTableCell(byte[] data, SimpleTableRow row, SimpleTableColumn col)
            : this(row, col)
        {
            // The this(row, col) defaults are set first. An empty array is treated like null.
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data));
            Parse(data);
        }

        /// <summary>
        /// Создает новый объект SimpleTableCell по сериализованному представлению.
        /// </summary>
        /// <param name="data">Сериализованное представление в виде XElement.</param>
        /// <param name="row">Родительская строка.</param>
        /// <param name="col">Родительский столбец.</param>
        /// <exception cref="ArgumentNullException">data, row или col равны null.</exception>
        /// <exception cref="FormatException">Данные data представляют неверный формат.</exception>
        protected internal SimpleTableCell(XElement data, SimpleTableRow row, SimpleTableColumn col)
            : this(row, col)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            Parse(data);
        }

        /// <summary>
        /// Создает новый объект SimpleTableCell по сериализованному представлению.
        /// </summary>
        /// <param name="data">Сериализованное представление в виде Dictionary`string, object`.</param>
        /// <param name="row">Родительская строка.</param>
        /// <param name="col">Родительский столбец.</param>
        /// <exception cref="ArgumentNullException">data, row или col равны null.</exception>
        /// <exception cref="FormatException">Данные data представляют неверный формат.</exception>
        protected internal SimpleTableCell(Dictionary<string, object> data, SimpleTableRow row, SimpleTableColumn col)
            : this(row, col)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            // Dictionary is passed through its interface so that the private IDictionary overload
            // of Parse is chosen.
            Parse(data as IDictionary<string, object>);
        }

        #endregion

        #region Members

        /// <summary>
        /// Родительский столбец.
        /// Смена родительского столбца не доступна через данное свойство, так как она должна происходить симультанно с
        /// аналоичными свойствами соседних ячеек. Для осуществления смены родительского столбца необходимо задействовать
        /// дополнительные методы класса SimpleTableColumnCollection.
        /// </summary>
        public SimpleTableColumn Column { get; }
        ISimpleTableColumn ISimpleTableCell.Column { get { return Column; } }

        /// <summary>
        /// Количество колонок, занимаемых ячейкой.
        /// </summary>
        public int ColumnSpan
        {
            get { return _ColumnSpan; }
            protected internal set
            {
                if (_ColumnSpan == value)
                    return;
                _ColumnSpan = value;
                OnPropertyChanged(nameof(ColumnSpan));
            }
        }
        int ISimpleTableCell.ColumnSpan { get { return _ColumnSpan; } }

        /// <summary>
        /// Идентификатор ячейки.
        /// </summary>
        public string Id { get; set; }
        string ISimpleTableCell.Id { get { return Id; } }

        /// <summary>
        /// Объединена ли ячейка с другой.
        /// </summary>
        public bool IsMerged
        {
            get { return _IsMerged; }
            protected internal set
            {
                if (_IsMerged == value)
                    return;
                _IsMerged = value;
                // Marking a cell as covered drops its own spans, because only the merging cell
                // carries the size of a block.
                if (_IsMerged)
                {
                    ColumnSpan = 1;
                    RowSpan = 1;
                }
                OnPropertyChanged(nameof(IsMerged));
            }
        }
        bool ISimpleTableCell.IsMerged { get { return IsMerged; } }

        /// <summary>
        /// Родительская строка.
        /// </summary>
        public SimpleTableRow Row { get; }
        ISimpleTableRow ISimpleTableCell.Row { get { return Row; } }

        /// <summary>
        /// Количество строк, занимаемых ячейкой.
        /// </summary>
        public int RowSpan
        {
            get { return _RowSpan; }
            protected internal set
            {
                if (_RowSpan == value)
                    return;
                _RowSpan = value;
                OnPropertyChanged(nameof(RowSpan));
            }
        }
        int ISimpleTableCell.RowSpan { get { return _RowSpan; } }

        /// <summary>
        /// Стиль ячейки.
        /// </summary>
        public SimpleTableCellStyle Style
        {
            get { return _Style; }
            set
            {
                // Only the reference is compared, so an equal but separate style object still
                // replaces the current one and raises the change.
                if (ReferenceEquals(Style, value))
                    return;
                _Style = value;
                OnPropertyChanged(nameof(Style));
            }
        }
        ISimpleTableCellStyle ISimpleTableCell.Style
        {
            get
            {
                return Style;
            }
            set
            {
                // Through the interface, only a style instance that already belongs to this
                // table's Styles is accepted. Any other value is ignored without an error.
                if (value is SimpleTableCellStyle && Row.Table.Styles.Contains(value as SimpleTableCellStyle))
                    Style = value as SimpleTableCellStyle;
            }
        }

        /// <summary>
        /// Содержимое ячейки.
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set
            {
                if (_Value == value)
                    return;
                _Value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
        string ISimpleTableCell.Value { get { return _Value; } set { Value = value; } }

        #endregion

        #region ISimpleTableCell Members

        bool ISimpleTableCell.CanMergeWith(Edge direction)
        {
            return CanMergeWith(direction);
        }

        bool ISimpleTableCell.CanUnMerge()
        {
            return CanUnMerge();
        }

        ISimpleTableCell ISimpleTableCell.GetMergingCell()
        {
            return GetMergingCell();
        }

        void ISimpleTableCell.MergeWith(Edge direction)
        {
            MergeWith(direction);
        }

        void ISimpleTableCell.UnMerge()
        {
            UnMerge();
        }
        #endregion

        #region Extended members

        /// <summary>
        /// Корневой узел хранения данных.
        /// </summary>
        protected internal const string STORAGE_ROOT = "cell";

        /// <summary>
        /// Атрибут объединения колонок хранения данных.
        /// </summary>
        protected internal const string STORAGE_ROOT_COLSPAN = "colspan";

        /// <summary>
        /// Атрибут уникального идентификатора хранения данных.
        /// </summary>
        protected internal const string STORAGE_ROOT_ID = "id";

        /// <summary>
        /// Атрибут состояния слияния хранения данных.
        /// </summary>
        protected internal const string STORAGE_ROOT_MERGED = "merged";

        /// <summary>
        /// Атрибут объединения строк хранения данных.
        /// </summary>
        protected internal const string STORAGE_ROOT_ROWSPAN = "rowspan";

        /// <summary>
        /// Атрибут внешнего вида хранения данных.
        /// </summary>
        protected internal const string STORAGE_ROOT_STYLE = "style";

        /// <summary>
        /// Атрибут значения хранения данных.
        /// </summary>
        protected internal const string STORAGE_ROOT_VALUE = "value";

        /// <summary>
        /// Получает или задает количество колонок, занимаемых ячейкой.
        /// </summary>
        private int _ColumnSpan;

        /// <summary>
        /// Получает или задает объединением с другой ячейкой.
        /// </summary>
        private bool _IsMerged;

        /// <summary>
        /// Количество строк, объединяемых ячейкой.
        /// </summary>
        private int _RowSpan;

        /// <summary>
        /// Стиль ячейки.
        /// </summary>
        private SimpleTableCellStyle _Style;

        /// <summary>
        /// Содержимое ячейки.
        /// </summary>
        private string _Value;

        /// <summary>
        /// Получает направление слияния ячеек.
        /// </summary>
        /// <param name="direction">Направление слияния.</param>
        /// <returns>true, если объединение ячейки по заданному направлению возможно, в противном случае false.</returns>
        public virtual bool CanMergeWith(Edge direction)
        {
            // The left and top cases look through a covered neighbour to its merging cell. The
            // right and bottom cases jump past this cell's own span and refuse a covered
            // neighbour.
            if (IsMerged)
                return false;
            int rindex = Row.Index;
            int cindex = Column.Index;
            var table = Row.Table;
            switch (direction)
            {
                case Edge.Left:
                    if (cindex == 0)
                        return false;
                    var left = table.Cells[rindex][cindex - 1];
                    if (left.IsMerged)
                    {
                        var mcell = left.GetMergingCell();
                        // The merge is allowed only if the left block begins on this row and has
                        // the same height. Otherwise the result would not be a rectangle.
                        return mcell.Row.Index == rindex && mcell.RowSpan == RowSpan;
                    }
                    return left.RowSpan == RowSpan;
                case Edge.Top:
                    if (rindex == 0)
                        return false;
                    var up = table.Cells[rindex - 1][cindex];
                    if (up.IsMerged)
                    {
                        var mcell = up.GetMergingCell();
                        return mcell.Column.Index == cindex && mcell.ColumnSpan == ColumnSpan;
                    }
                    return up.ColumnSpan == ColumnSpan;
                case Edge.Right:
                    // Example: a cell at column 2 with ColumnSpan 2 in a 4-column table ends at
                    // the right edge, since 2 + 2 == 4.
                    if ((cindex + ColumnSpan) == table.Columns.Count)
                        return false;
                    var right = table.Cells[rindex][cindex + ColumnSpan];
                    return !right.IsMerged && right.RowSpan == RowSpan;
                case Edge.Bottom:
                    if ((rindex + RowSpan) == table.Rows.Count)
                        return false;
                    var bottom = table.Cells[rindex + RowSpan][cindex];
                    return !bottom.IsMerged && bottom.ColumnSpan == ColumnSpan;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Получает значение, указывающее, может ли быть разъединена текущая ячейка.
        /// </summary>
        /// <returns>true, если объединение возможно, в противном случае false.</returns>
        public virtual bool CanUnMerge()
        {
            // Only a merging cell that actually covers more than one cell can be split. Covered
            // cells and 1x1 cells cannot.
            return !IsMerged && ( RowSpan > 1 || ColumnSpan > 1 );
        }

        /// <summary>
        /// Получает ячейку, с которой объединяется текущая.
        /// </summary>
        /// <returns>Ячейка, объединяемая с текущей. Сама ячейка, если объединение отсутствует; null, если сводная ячейка не найдена.</returns>
        public SimpleTableCell GetMergingCell()
        {
            var parent = Row.Table;
            if (!IsMerged)
                return this;
            // Прежде всего текущая ячейка ищется сверху.
            int cindex = Column.Index;
            int rindex = Row.Index;
            // The search goes up to the first cell in this column that is not covered. If its
            // RowSpan reaches down to this row, it is the merging cell. Example: a cell at row 1
            // with RowSpan 3 covers rows 1 to 3, so 1 + 3 > 3 holds for rindex 3.
            for (int i = rindex - 1; i >= 0; i--)
            {
                var cell = parent.Cells[i][cindex];
                if (!cell.IsMerged)
                {
                    if ((i + cell.RowSpan) > rindex)
                        return cell;
                    break;
                }
            }
            // Если в данной колонке сверху ни одна из ячеек не перекрывает строку ячейки, то соответствующая ячейка должна находится слева.
            if (cindex > 0)
            {
                // Recursion to the left resolves the neighbour's merging cell. It succeeds only if
                // that block's column range reaches this column.
                var lcell = parent.Cells[rindex][cindex - 1].GetMergingCell();
                if (lcell != null && (lcell.Column.Index + lcell.ColumnSpan) > cindex)
                    return lcell;
            }
            // Null means the covered flag is inconsistent with the spans around it. Callers in the
            // table dereference the result without checking for this.
            return null;
        }

        /// <summary>
        /// Объединяет текущую ячейку с другой.
        /// Так как целью смежных ячеек не является объединением, а последующим разъединением, некоторые не совпадающие параметры
        /// не учитываются. Исключением является лишь содержимое, в котором смежные ячейки объединяются сразу и необратимо.
        /// </summary>
        /// <param name="direction">Направление слияния.</param>
        public void MergeWith(Edge direction)
        {
            if (!CanMergeWith(direction))
                return;
            int rindex = Row.Index;
            int cindex = Column.Index;
            var table = Column.Table;
            switch (direction)
            {
                #region Left
                case Edge.Left:
                    var left = table.Cells[rindex][cindex - 1];
                    if (left.IsMerged)
                        left = left.GetMergingCell();
                    // The merging cell to the left absorbs this cell's width. Its RowSpan is not
                    // changed, because CanMergeWith already required equal heights.
                    left.ColumnSpan += ColumnSpan;
                    IsMerged = true;
                    // Non-empty text is appended with a space, and this is not undone by UnMerge.
                    // The covered cell keeps its own Value.
                    if (!string.IsNullOrEmpty(Value))
                        left.Value = left.Value + " " + Value;
                    break;
                #endregion // Left

                #region Top
                case Edge.Top:
                    var top = table.Cells[rindex - 1][cindex];
                    if (top.IsMerged)
                        top = top.GetMergingCell();
                    top.RowSpan += RowSpan;
                    IsMerged = true;
                    if (!string.IsNullOrEmpty(Value))
                        top.Value = top.Value + " " + Value;
                    break;
                #endregion // Top

                #region Right
                case Edge.Right:
                    var right = table.Cells[rindex][cindex + ColumnSpan];
                    // Adding the neighbour's spans before marking it covered matters, because
                    // setting IsMerged resets its spans to 1.
                    ColumnSpan += right.ColumnSpan;
                    if (!string.IsNullOrEmpty(right.Value))
                        Value = Value + " " + right.Value;
                    right.IsMerged = true;
                    break;
                #endregion // Right

                #region Bottom
                case Edge.Bottom:
                    var bottom = table.Cells[rindex + RowSpan][cindex];
                    RowSpan += bottom.RowSpan;
                    if (!string.IsNullOrEmpty(bottom.Value))
                        Value = Value + " " + bottom.Value;
                    bottom.IsMerged = true;
                    break;
                #endregion // Bottom
            }
        }

        /// <summary>
        /// Разъединяет текущую ячейку.
        /// </summary>
        public void UnMerge()
        {
            if (!CanUnMerge())
                return;
            int cindex = Column.Index;
            int rindex = Row.Index;
            var parent = Row.Table;
            // Clears the covered flag over the whole block, including this cell, which is already
            // not covered. The values merged earlier stay in the merging cell.
            for (int i = rindex; i <= rindex + RowSpan - 1; i++)
            {
                for (int j = cindex; j <= cindex + ColumnSpan - 1; j++)
                    parent.Cells[i][j].IsMerged = false;
            }
            RowSpan = 1;
            ColumnSpan = 1;
        }

        /// <summary>
        /// Сериализует объект в представление byte[].
        /// </summary>
        /// <returns>Объект в представлении byte[].</returns>
        internal byte[] ToBinary()
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(Id);
                // A missing style is written as an empty name, and Parse reads an empty name back
                // as no style.
                writer.Write(_Style != null ? Style.Name : string.Empty);
                writer.Write(_RowSpan);
                writer.Write(_ColumnSpan);
                writer.Write(_IsMerged);
                // Fields are written in a fixed order that Parse(byte[]) reads back exactly.
                // BinaryWriter would throw if Id or _Value were null.
                writer.Write(_Value);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Сериализует объект в формат записи JSON.
        /// </summary>
        internal string ToJSON()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("{");
            if (!string.IsNullOrEmpty(Id))
                sb.AppendFormat("\"{0}\":\"{1}\",{2}", STORAGE_ROOT_ID, this.Id, Environment.NewLine);
            if (_Style != null)
                sb.AppendFormat("\"{0}\":\"{1}\",{2}", STORAGE_ROOT_STYLE, _Style.Name, Environment.NewLine);
            // Spans of 1 and a false merged flag are left out, and the parsers restore them as
            // their defaults.
            if (_ColumnSpan > 1)
                sb.AppendFormat("\"{0}\":\"{1}\",{2}", STORAGE_ROOT_COLSPAN, _ColumnSpan, Environment.NewLine);
            if (_RowSpan > 1)
                sb.AppendFormat("\"{0}\":\"{1}\",{2}", STORAGE_ROOT_ROWSPAN, _RowSpan, Environment.NewLine);
            if (_IsMerged)
                sb.AppendFormat("\"{0}\":\"{1}\",{2}", STORAGE_ROOT_MERGED, "true", Environment.NewLine);
            // Only double quotes are escaped. Backslashes and control characters in the value are
            // written as they are.
            sb.AppendFormat("\"{0}\":\"{1}\"{2}", STORAGE_ROOT_VALUE, _Value.Replace("\"", @"\"""), Environment.NewLine);
            sb.Append("}");
            return sb.ToString();
        }

        /// <summary>
        /// Сериализует объект в XML-представление.
        /// </summary>
        internal XElement ToXElement()
        {
            XElement xe = new XElement(STORAGE_ROOT);
            if (!string.IsNullOrEmpty(Id))
                xe.Add(new XAttribute(STORAGE_ROOT_ID, this.Id));
            if (_Style != null)
                xe.Add(new XAttribute(STORAGE_ROOT_STYLE, _Style.Name));
            if (_ColumnSpan > 1)
                xe.Add(new XAttribute(STORAGE_ROOT_COLSPAN, _ColumnSpan));
            if (_RowSpan > 1)
                xe.Add(new XAttribute(STORAGE_ROOT_ROWSPAN, _RowSpan));
            if (_IsMerged)
                xe.Add(new XAttribute(STORAGE_ROOT_MERGED, "true"));
            // The value is stored as the element's text, so XML escaping is handled by XElement.
            xe.Value = _Value;
            return xe;
        }

        private void Parse(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                try
                {
                    Id = reader.ReadString();
                    // Для ускорения работы со стилями необходимо убедиться, что стили добавлены в таблицу.
                    string style = reader.ReadString();
                    // An unknown style name is added to the table's Styles. This is why Styles is
                    // parsed before the cells.
                    if (string.IsNullOrEmpty(style))
                        _Style = null;
                    else
                        _Style = Row.Table.Styles.Contains(style)
                            ? Row.Table.Styles[style] : Row.Table.Styles.Add(style);
                    _RowSpan = reader.ReadInt32();
                    _ColumnSpan = reader.ReadInt32();
                    _IsMerged = reader.ReadBoolean();
                    _Value = reader.ReadString();
                }
                catch (Exception ex)
                {
                    throw new FormatException(Resources.DataHasErrors, ex);
                }
            }
        }

        private void Parse(XElement xe)
        {
            // The style lookup and Id run outside the try, so only span and merge parse errors are
            // wrapped here.
            if (xe.Name != STORAGE_ROOT)
                throw new FormatException(Resources.Table_DataIsNotCellRepresentation);
            var attr = xe.Attribute(STORAGE_ROOT_ID);
            Id = attr == null ? string.Empty : attr.Value;
            // Для ускорения работы со стилями необходимо убедиться, что стили добавлены в таблицу.
            attr = xe.Attribute(STORAGE_ROOT_STYLE);
            if (attr != null)
            {
                if (string.IsNullOrEmpty(attr.Value))
                    _Style = null;
                else
                {
                    _Style = Row.Table.Styles.Contains(attr.Value)
                        ? Row.Table.Styles[attr.Value] : Row.Table.Styles.Add(attr.Value);
                }
            }
            else
                _Style = null;
            try
            {
                attr = xe.Attribute(STORAGE_ROOT_ROWSPAN);
                // A span that is missing defaults to 1. A value that is not an integer becomes
                // FormatException.
                _RowSpan = attr == null ? 1 : int.Parse(attr.Value);
                attr = xe.Attribute(STORAGE_ROOT_COLSPAN);
                _ColumnSpan = attr == null ? 1 : int.Parse(attr.Value);
                attr = xe.Attribute(STORAGE_ROOT_MERGED);
                _IsMerged = attr == null ? false : bool.Parse(attr.Value);
            }
            catch (Exception ex)
            {
                throw new FormatException(Resources.DataHasErrors, ex);
            }
            _Value = xe.Value;
        }

        private void Parse(IDictionary<string, object> data)
        {
            if (data.ContainsKey(STORAGE_ROOT_ID))
                Id = data[STORAGE_ROOT_ID] as string;
            else
                Id = string.Empty;
            if (data.ContainsKey(STORAGE_ROOT_STYLE))
            {
                var style = data[STORAGE_ROOT_STYLE] as string;
                if (string.IsNullOrEmpty(style))
                    _Style = null;
                else
                {
                    _Style = Row.Table.Styles.Contains(style)
                        ? Row.Table.Styles[style] : Row.Table.Styles.Add(style);
                }
            }
            else
                _Style = null;
            if (data.ContainsKey(STORAGE_ROOT_VALUE))
                _Value = data[STORAGE_ROOT_VALUE].ToString().Replace(@"\""", "\"");
            else
                _Value = string.Empty;
            try
            {
                if (data.ContainsKey(STORAGE_ROOT_ROWSPAN))
                    _RowSpan = int.Parse(data[STORAGE_ROOT_ROWSPAN].ToString());
                else
                    _RowSpan = 1;
                if (data.ContainsKey(STORAGE_ROOT_COLSPAN))
                    _ColumnSpan = int.Parse(data[STORAGE_ROOT_COLSPAN].ToString());
                else
                    _ColumnSpan = 1;
                if (data.ContainsKey(STORAGE_ROOT_MERGED))
                    _IsMerged = bool.Parse(data[STORAGE_ROOT_MERGED].ToString());
                else
                    _IsMerged = false;
            }
            catch (Exception ex)
            {
                throw new FormatException(Resources.DataHasErrors, ex);
            }
        }
        #endregion // Extended members
    }
}
