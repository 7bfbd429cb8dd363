using Welletec.Data.ComInterop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Welletec.Data.Models
{
    /// <summary>
    /// Keeps the row-major grid Cells in step with the Rows and Columns collections: Cells[i][j] is
    /// the cell of row i and column j, so every structural change updates both together.
    /// </summary>
    public class SimpleTable : ISimpleTable
    {
        #region Fields and Properties

        /// <summary>
        /// Корневой узел хранения данных.
        /// </summary>
        protected const string STORAGE_ROOT = "table";

        /// <summary>
        /// Коллекция столбцов.
        /// </summary>
        public SimpleTableColumnCollection Columns { get; private set; }
        ISimpleTableColumnCollection ISimpleTable.Columns { get { return Columns; } }

        /// <summary>
        /// Коллекция строк.
        /// </summary>
        public SimpleTableRowCollection Rows { get; private set; }
        ISimpleTableRowCollection ISimpleTable.Rows { get { return Rows; } }

        /// <summary>
        /// Коллекция стилей.
        /// </summary>
        public SimpleTableCellStyleCollection Styles { get; private set; }
        ISimpleTableCellStyleCollection ISimpleTable.Styles { get { return Styles; } }

        /// <summary>
        /// Ячейки, составляющие таблицу.
        /// Данный объект не индексируется по полю Index, так как, при добавлении или удалении строки или столбца,
        /// потребовалось бы массовое изменение значений данного поля. Порядок нахождения столбцов и строк соответствует
        /// ряду и колонки ячеек, то есть Cells[i][j] = Cell{ Row.Index = i, Column.Index = j }.
        /// </summary>
        protected internal List<List<SimpleTableCell>> Cells { get; }

        /// <summary>
        /// Получает ячейку по ее индексу.
        /// </summary>
        public SimpleTableCell this[int rindex, int cindex]
        {
            get
            {
                // Bounds come from Rows.Count and Columns.Count, not from Cells, so a grid out of
                // step with the collections surfaces here as an index error.
                if (rindex < 0 || rindex > (Rows.Count - 1))
                    throw new ArgumentOutOfRangeException(nameof(rindex));
                if (cindex < 0 || cindex > (Columns.Count - 1))
                    throw new ArgumentOutOfRangeException(nameof(cindex));
                return Cells[rindex][cindex];
            }
        }
        ISimpleTableCell ISimpleTable.this[int rindex, int cindex] { get { return this[rindex, cindex]; } }

        #endregion

        #region Constructors

        /// <summary>
        /// Создает новый экземпляр SimpleTable, в котором коллекция столбцов, строк и стилей пуста.
        /// </summary>
        public SimpleTable()
        {
            // Представление данных.
            Cells = new List<List<SimpleTableCell>>();
            // Styles is created before Rows and Columns, the same order the parsers read them in,
            // because cells parsed later look up or add their style by name in Styles.
            Styles = new SimpleTableCellStyleCollection(this);
            Rows = new SimpleTableRowCollection(this);
            Columns = new SimpleTableColumnCollection(this);
        }

        /// <summary>
        /// Создает новый экземпляр SimpleTable, в котором коллекция столбцов, строк и стилей чтением из заданного объекта.
        /// </summary>
        /// <param name="data">Объект, содержащий информацию.</param>
        /// <exception cref="FormatException">Данные data представляют неверный формат.</exception>
        public SimpleTable(object data)
            : this()
        {
            // Deserialize can throw FormatException after this() has run, so a table that fails to
            // read is never returned to the caller.
            Deserialize(data);
        }

        #endregion

        #region Methods

        #region External

        /// <summary>
        /// Десериализует данные.
        /// </summary>
        /// <param name="data">Данные, подлежащие чтению. Принимаются типы byte[], string, XElement.</param>
        /// <exception cref="ArgumentNullException">Параметр data не может быть null.</exception>
        /// <exception cref="ArgumentException">data содержит пустое значение.</exception>
        /// <exception cref="FormatException">Данные задаются в некорректном формате.</exception>
        public void Deserialize(object data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            if (data is string)
            {
                // The text format is picked by its first non-blank character: '<' means XML and
                // '{' means JSON. Any other string is rejected without an attempt to parse it.
                if ((data as string).TrimStart().StartsWith("<"))
                    Parse(data as string, SerializationFormat.Xml);
                else if ((data as string).TrimStart().StartsWith("{"))
                    Parse(data as string, SerializationFormat.JSON);
                else
                    throw new FormatException(Resources.Table_DataIsNotTableRepresentation);
            }
            else if (data is byte[])
            {
                // An empty byte array is rejected with ArgumentNullException, the same as null,
                // before the binary reader runs.
                if ((data as byte[]).Length == 0)
                    throw new ArgumentNullException(nameof(data));
                Parse(data as byte[]);
            }
            else if (data is XElement)
                Parse(data as XElement);
            else
                throw new FormatException(Resources.Table_DataIsNotTableRepresentation);
        }

        void ISimpleTable.Deserialize(object data)
        {
            Deserialize(data);
        }

        /// <summary>
        /// Сериализует данные.
        /// </summary>
        /// <param name="format">Формат сериализации.</param>
        /// <returns>При форматах
        /// <list type="table">
        ///     <listheader>
        ///         <term><see cref="SerializationFormat"/></term>
        ///         <description>Тип возвращаемого результата</description>
        ///     </listheader>
        ///     <item>
        ///         <term>Binary</term>
        ///         <description>byte[]</description>
        ///     </item>
        ///     <item>
        ///         <term>Xml</term>
        ///         <description>string</description>
        ///     </item>
        ///     <item>
        ///         <term>JSON</term>
        ///         <description>string</description>
        ///     </item>
        /// </list></returns>
        public object Serialize(SerializationFormat format)
        {
            // Binary gives a byte[], while Xml and JSON give a string. A caller has to cast the
            // result by the format it asked for.
            switch (format)
            {
                case SerializationFormat.Binary:
                    return ToByteArray();
                case SerializationFormat.Xml:
                    return ToXElement().ToString();
                case SerializationFormat.JSON:
                    return ToJSON();
                default:
                    throw new NotImplementedException();
            }
        }

        object ISimpleTable.Serialize(SerializationFormat format)
        {
            return Serialize(format);
        }

        #endregion

        /// <summary>
        /// The binary layout is three blocks in fixed order: styles, columns, rows. Each block is
        /// an Int32 byte length followed by that many bytes, and a length of 0 or less reads as an
        /// empty collection. For example, 4-byte zero, 4-byte zero, 4-byte zero is an empty table.
        /// </summary>
        internal void Parse(byte[] data)
        {
            try
            {
                // Открытие потока.
                using (MemoryStream stream = new MemoryStream(data))
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // Считывание стилей.
                    int l = reader.ReadInt32();
                    if (l > 0)
                        Styles = new SimpleTableCellStyleCollection(reader.ReadBytes(l), this);
                    else
                        Styles = new SimpleTableCellStyleCollection(this);
                    // Считывание столбцов.
                    l = reader.ReadInt32();
                    if (l > 0)
                        Columns = new SimpleTableColumnCollection(reader.ReadBytes(l), this);
                    else
                        Columns = new SimpleTableColumnCollection(this);
                    // Считывание строк.
                    l = reader.ReadInt32();
                    if (l > 0)
                        Rows = new SimpleTableRowCollection(reader.ReadBytes(l), this);
                    else
                        Rows = new SimpleTableRowCollection(this);
                }
            }
            catch (FormatException)
            {
                // A FormatException from a nested parser passes through unchanged. Only other
                // exceptions are wrapped below.
                throw;
            }
            catch (Exception e)
            {
                // On failure all three collections are reset to empty, so a half-read table is not
                // left behind. Cells is not cleared here.
                Styles = new SimpleTableCellStyleCollection(this);
                Rows = new SimpleTableRowCollection(this);
                Columns = new SimpleTableColumnCollection(this);
                throw new FormatException(Resources.DataHasErrors, e);
            }
        }

        /// <summary>
        /// This overload only wraps errors. The JSON path does not reset the collections itself;
        /// that depends on the dictionary overload.
        /// </summary>
        internal void Parse(string data, SerializationFormat format)
        {
            try
            {
                switch (format)
                {
                    case SerializationFormat.Xml:
                        var xd = XDocument.Parse(data);
                        Parse(xd.Root);
                        break;
                    case SerializationFormat.JSON:
                        var dt = JsonParser.Decode(data);
                        // The decoded JSON root must be an object. An array or scalar fails this
                        // cast, and the failure is reported as FormatException.
                        Parse((Dictionary<string, object>)dt);
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
            catch (FormatException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new FormatException(Resources.DataHasErrors, e);
            }
        }

        /// <summary>
        /// Accepts two layouts: grouped &lt;columns&gt;/&lt;rows&gt; containers, or bare
        /// &lt;column&gt;/&lt;row&gt; elements directly under the root. The latter is the form
        /// ToXElement writes.
        /// </summary>
        internal void Parse(XElement xe)
        {
            // The root-name check runs outside the try, so a wrong root throws without resetting
            // the collections.
            if (xe.Name != STORAGE_ROOT)
                throw new FormatException(Resources.Table_DataIsNotTableRepresentation);
            try
            {
                // Считывание стилей.
                var ex = xe.Element("styles");
                if (ex != null)
                    Styles = new SimpleTableCellStyleCollection(ex, this);
                else
                    Styles = new SimpleTableCellStyleCollection(this);
                // Считывание столбцов.
                ex = xe.Element("columns");
                if (ex != null)
                    Columns = new SimpleTableColumnCollection(ex, this);
                else
                {
                    Columns = new SimpleTableColumnCollection(this);
                    // Columns are filled before rows so that row parsing can pair each cell with
                    // an existing column.
                    foreach (var c in xe.Elements("column"))
                        Columns.Add(new SimpleTableColumn(c, this));
                }
                // Считывание строк.
                ex = xe.Element("rows");
                if (ex != null)
                    Rows = new SimpleTableRowCollection(ex, this);
                else
                {
                    Rows = new SimpleTableRowCollection(this);
                    foreach (var r in xe.Elements("row"))
                        Rows.Add(new SimpleTableRow(r, this));
                }
            }
            catch (FormatException)
            {
                throw;
            }
            catch (Exception e)
            {
                Styles = new SimpleTableCellStyleCollection(this);
                Rows = new SimpleTableRowCollection(this);
                Columns = new SimpleTableColumnCollection(this);
                throw new FormatException(Resources.DataHasErrors, e);
            }
        }

        /// <summary>
        /// Keys that are missing give empty collections. A value of the wrong type becomes null
        /// through "as", and how that is handled is up to the collection constructors.
        /// </summary>
        internal void Parse(Dictionary<string, object> data)
        {
            try
            {
                if (data.ContainsKey("styles"))
                    Styles = new SimpleTableCellStyleCollection(data["styles"] as ArrayList, this);
                else
                    Styles = new SimpleTableCellStyleCollection(this);
                if (data.ContainsKey("columns"))
                    Columns = new SimpleTableColumnCollection(data["columns"] as ArrayList, this);
                else
                    Columns = new SimpleTableColumnCollection(this);
                if (data.ContainsKey("rows"))
                    Rows = new SimpleTableRowCollection(data["rows"] as ArrayList, this);
                else
                    Rows = new SimpleTableRowCollection(this);
            }
            catch (FormatException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Unlike the byte[] and XElement overloads, this one does not reset the
                // collections on failure, so partly assigned collections stay in place.
                throw new FormatException(Resources.DataHasErrors, e);
            }
        }

        /// <summary>
        /// Builds one new cell per existing row. Cells and Columns are changed only after every new
        /// cell has been created and merge-linked, because the merge checks read the old grid
        /// positions.
        /// </summary>
        internal SimpleTableColumn InsertColumn(int index)
        {
            if (index < 0 || index > Columns.Count)
                throw new ArgumentOutOfRangeException(nameof(index));

            // Создание нового столбца.
            var column = new SimpleTableColumn(this);
            var cells = new List<SimpleTableCell>();
            // Является ли добавляемый столбец концевым. Концевые столбцы не могут иметь вышестоящих ячеек, соединеных со смещенными.
            bool isboundary = index == 0 || index == Columns.Count;
            int i = 0;
            foreach (var row in Cells)
            {
                // Создание новой ячейки.
                var cell = CreateCell(Rows[i], column);
                cells.Add(cell);
                // Соединение данной ячейки с ближайшими левыми.
                if (!isboundary)
                {
                    // row[index] is still the old column at this index, to the right of the gap.
                    // Both it and row[index-1] being merged means a span crosses the gap.
                    var lcell = row[index - 1];
                    if (lcell.ColumnSpan > 1 || ((lcell.IsMerged && row[index].IsMerged)))
                    {
                        var mingcell = lcell.GetMergingCell();
                        // Example: a merging cell at column 1 with ColumnSpan 3 covers columns 1
                        // to 3. Inserting at index 3 gives 3 >= 2, so the new cell joins the span.
                        // The span grows only on the merging cell's own row, since cells below it
                        // in the block share its single ColumnSpan.
                        if (mingcell.ColumnSpan >= (index - mingcell.Column.Index))
                        {
                            cell.IsMerged = true;
                            if (mingcell.Row.Index == i)
                                mingcell.ColumnSpan++;
                        }
                    }
                }
                i++;
            }
            // На базовом уровне.
            InsertColumnOverride(index, cells);
            // На программном уровне.
            i = 0;
            foreach (var row in Cells)
            {
                row.Insert(index, cells[i]);
                i++;
            }
            Columns.Insert(index, column);
            return column;
        }

        /// <summary>
        /// This mirrors InsertColumn with the axes swapped. The new cells must reference the new
        /// row before it is added to Rows.
        /// </summary>
        internal SimpleTableRow InsertRow(int index)
        {
            if (index < 0 || index > Rows.Count)
                throw new ArgumentOutOfRangeException(nameof(index));

            // Создание новой строки.
            var row = new SimpleTableRow(this);
            var cells = new List<SimpleTableCell>();
            // Является ли добавляемая строка концевой. Концевые строки не могут иметь правоcтоящих ячеек, соединеных со смещенными.
            bool isboundary = index == 0 || index == Rows.Count;
            foreach (var col in Columns)
            {
                // Создание новой ячейки.
                var cell = CreateCell(row, col);
                cells.Add(cell);
                // Соединение данной ячейки с ближайшими верхними.
                if (!isboundary)
                {
                    // Cells[index] is still the old row below the gap. col.Index is read before
                    // the new row is inserted, so it still matches the old grid.
                    var upcell = Cells[index - 1][col.Index];
                    if (upcell.RowSpan > 1 || ((upcell.IsMerged && Cells[index][col.Index].IsMerged)))
                    {
                        var mingcell = upcell.GetMergingCell();
                        // Example: a merging cell at row 2 with RowSpan 2 covers rows 2 and 3.
                        // Inserting at index 3 gives 2 >= 1, so the new cell joins the span and
                        // RowSpan becomes 3, but only through the column that owns the merging
                        // cell.
                        if (mingcell.RowSpan >= (index - mingcell.Row.Index))
                        {
                            cell.IsMerged = true;
                            if (mingcell.Column == col)
                                mingcell.RowSpan++;
                        }
                    }
                }
            }
            // На базовом уровне.
            InsertRowOverride(index, cells);
            // На программном уровне.
            Cells.Insert(index, cells);
            Rows.Insert(index, row);
            return row;
        }

        /// <summary>
        /// Получает значение, указывающее, может ли при текущих параметрах таблицы быть вставлен столбец.
        /// </summary>
        /// <param name="index">Индекс столбца.</param>
        /// <returns>true, если столбец может быть вставлен, в противном случае false.</returns>
        protected internal virtual bool CanInsertColumn(int index)
        {
            if (index < 0 || index > Columns.Count)
                return false;
            return true;
        }

        /// <summary>
        /// Получает значение, указывающее, может ли при текущих параметрах таблицы быть вставлена строка.
        /// </summary>
        /// <param name="index">Индекс строки.</param>
        /// <returns>true, если строка может быть вставлена, в противном случае false.</returns>
        protected internal virtual bool CanInsertRow(int index)
        {
            if (index < 0 || index > Rows.Count)
                return false;
            return true;
        }

        /// <summary>
        /// Получает значение, указывающее, может ли при текущих параметрах таблицы быть удален столбец.
        /// </summary>
        /// <param name="index">Индекс столбца.</param>
        /// <returns>true, если столбец может быть удален, в противном случае false.</returns>
        protected internal virtual bool CanRemoveColumn(int index)
        {
            if (index < 0 || index >= Columns.Count)
                return false;
            return true;
        }

        /// <summary>
        /// Получает значение, указывающее, может ли при текущих параметрах таблицы быть удалена строка.
        /// </summary>
        /// <param name="index">Индекс строки.</param>
        /// <returns>true, если строка может быть удалена, в противном случае false.</returns>
        protected internal virtual bool CanRemoveRow(int index)
        {
            if (index < 0 || index >= Rows.Count)
                return false;
            return true;
        }

        /// <summary>
        /// Парсит ячейку из сериализованного представления и задает родительские параметры.
        /// </summary>
        protected internal virtual SimpleTableCell ParseCell(byte[] data, SimpleTableRow row, SimpleTableColumn col)
        {
            return new SimpleTableCell(data, row, col);
        }

        /// <summary>
        /// Парсит ячейку из сериализованного представления и задает родительские параметры.
        /// </summary>
        protected internal virtual SimpleTableCell ParseCell(XElement data, SimpleTableRow row, SimpleTableColumn col)
        {
            return new SimpleTableCell(data, row, col);
        }

        /// <summary>
        /// Парсит ячейку из сериализованного представления и задает родительские параметры.
        /// </summary>
        protected internal virtual SimpleTableCell ParseCell(Dictionary<string, object> data, SimpleTableRow row, SimpleTableColumn col)
        {
            return new SimpleTableCell(data, row, col);
        }

        /// <summary>
        /// Удаляет колонку.
        /// </summary>
        /// <param name="index">Индекс колонки.</param>
        /// <returns>true, если колонка была удалена, в противном случае false.</returns>
        protected internal virtual bool RemoveColumn(int index)
        {
            // Rows are walked from last to first, but each row only removes its own cell at index,
            // so the order does not shift other rows.
            if (index < 0 || index >= Columns.Count)
                return false;
            var col = Columns[index];
            for (int i = Cells.Count - 1; i >= 0; i--)
            {
                var row = Cells[i];
                var cell = row[index];
                if (cell.IsMerged)
                {
                    // Теперь данная ячейка соответствует сводной. Уменьшение объединения сводной.
                    var mcell = cell.GetMergingCell();
                    // The span shrinks only from the merging cell's own row, because ColumnSpan is
                    // stored on that one cell.
                    if (mcell.Row == cell.Row)
                        mcell.ColumnSpan--;
                }
                else if (cell.ColumnSpan > 1)
                {
                    // Данная ячейка является сводной. Смещение сводной на ряд вправо с заменой содержимого.
                    var next = row[index + 1];
                    next.Value = cell.Value;
                    next.RowSpan = cell.RowSpan;
                    next.ColumnSpan = cell.ColumnSpan - 1;
                    next.IsMerged = false;
                }
                row.Remove(cell);
            }
            // The column is detached before it leaves the collection. The cells removed with it
            // keep their references to the row and the column.
            col.Table = null;
            Columns.Remove(col);
            return true;
        }

        /// <summary>
        /// Удаляет строку.
        /// </summary>
        /// <param name="index">Индекс строки.</param>
        /// <returns>true, если строка была удалена, в противном случае false.</returns>
        protected internal virtual bool RemoveRow(int index)
        {
            if (index < 0 || index >= Rows.Count)
                return false;
            var row = Rows[index];
            // Columns are walked from last to first, so Cells[index] shrinks from its end and the
            // index i stays valid for the cells not yet visited.
            for (int i = Columns.Count - 1; i >= 0; i--)
            {
                var cell = Cells[index][i];
                if (cell.IsMerged)
                {
                    // Теперь данная ячейка соответствует сводной. Уменьшение объединения сводной.
                    var mcell = cell.GetMergingCell();
                    if (mcell.Column == cell.Column)
                        mcell.RowSpan--;
                }
                else if (cell.RowSpan > 1)
                {
                    // Данная ячейка является сводной. Смещение сводной на колонку вниз с заменой содержимого.
                    var down = Cells[index + 1][cell.Column.Index];
                    down.Value = cell.Value;
                    down.RowSpan = cell.RowSpan - 1;
                    down.ColumnSpan = cell.ColumnSpan;
                    down.IsMerged = false;
                }
                Cells[index].Remove(cell);
            }
            // The now-empty inner list is dropped before Rows is updated, so the two stay the same
            // length.
            Cells.RemoveAt(index);
            row.Table = null;
            Rows.Remove(row);
            return true;
        }

        /// <summary>
        /// Создает объект класса SimpleTableCell.
        /// </summary>
        /// <param name="row">Родительская строка.</param>
        /// <param name="col">Родительский лстолбец.</param>
        /// <returns>Объект класса SimpleTableCell.</returns>
        protected virtual SimpleTableCell CreateCell(SimpleTableRow row, SimpleTableColumn col)
        {
            return new SimpleTableCell(row, col);
        }

        /// <summary>
        /// A hook for subclasses, called with the new cells before they are placed in the grid. The
        /// base version does nothing.
        /// </summary>
        protected virtual void InsertColumnOverride(int index, IEnumerable<SimpleTableCell> cells)
        {
        }

        protected virtual void InsertRowOverride(int index, IEnumerable<SimpleTableCell> cells)
        {
        }

        /// <summary>
        /// Сериализует объект в представление byte[].
        /// </summary>
        /// <returns>Объект в представлении byte[].</returns>
        protected virtual byte[] ToByteArray()
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                #region Styles

                var styles = Styles.ToByteArray();
                // The length prefix is always written, even when it is 0, because Parse(byte[])
                // expects all three Int32 prefixes in order.
                writer.Write(styles.Length);
                if (styles.Length > 0)
                    writer.Write(styles);

                #endregion // Styles

                #region Columns

                var columns = Columns.ToByteArray();
                writer.Write(columns.Length);
                if (columns.Length > 0)
                    writer.Write(columns);

                #endregion // Columns

                #region Rows

                var rows = Rows.ToByteArray();
                writer.Write(rows.Length);
                if (rows.Length > 0)
                    writer.Write(rows);

                #endregion // Rows

                return stream.ToArray();
            }
        }

        /// <summary>
        /// Сериализует объект в строковое представление формата JSON.
        /// </summary>
        protected virtual string ToJSON()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("{");
            // Each section is followed by a comma, including the last one before '}', so
            // JsonParser.Decode has to accept a trailing comma.
            sb.AppendLine(Styles.ToJSON() + ",");
            sb.AppendLine(Columns.ToJSON() + ",");
            sb.AppendLine(Rows.ToJSON() + ",");
            sb.Append("}");
            return sb.ToString();
        }

        /// <summary>
        /// Сериализует объект в XElement-представление.
        /// </summary>
        protected virtual XElement ToXElement()
        {
            // Columns and rows are written as bare <column>/<row> elements, which Parse(XElement)
            // reads through its fallback branch.
            XElement xe = new XElement(STORAGE_ROOT);

            #region Styles

            xe.Add(Styles.ToXElement());

            #endregion // Styles

            #region Columns

            foreach (var c in Columns)
                xe.Add(c.ToXElement());

            #endregion // Columns

            #region Rows

            foreach (var r in Rows)
                xe.Add(r.ToXElement());

            #endregion // Rows

            return xe;
        }
        #endregion
    }
}
