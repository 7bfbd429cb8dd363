/*
 * Represents one table row that holds no cells of its own. Its position in the owning table's Rows
 * selects its cell list in Table.Cells. The parsing constructors read one cell per column, in
 * column order, through Table.ParseCell. The binary and XML forms require exactly as many cells as
 * the table has columns. The finished list is appended to Table.Cells only after every cell has
 * been read and counted. ToBinary, ToJSON and ToXElement all read Table.Cells[Index], so they need
 * the row to be in Table.Rows and its cell list to sit at the same position in Table.Cells.
 */
namespace Welletec.Data.Models
{
    using Welletec.Collections;
    using Welletec.Data.ComInterop;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;

    public sealed class SimpleTableRow : ISimpleTableRow
    {
        #region Constants

        /// <summary>
        /// Element name for ToXElement and Parse(XElement), and the key that ToJSON writes and
        /// Parse(Dictionary) reads.
        /// </summary>
        internal const string STORAGE_ROOT = "row";

        #endregion

        #region Construction and destruction

        /// <summary>
        /// Every parsing constructor chains here, so Table is available to Parse for column lookups
        /// and for appending the cell list.
        /// </summary>
        internal SimpleTableRow(SimpleTable table)
            : base()
        {
            if (table is null)
                throw new ArgumentNullException(nameof(table));

            Table = table;
        }

        internal SimpleTableRow(byte[] data, SimpleTable table)
            : this(table)
        {
            Parse(data);
        }

        internal SimpleTableRow(XElement xe, SimpleTable table)
            : this(table)
        {
            Parse(xe);
        }

        internal SimpleTableRow(Dictionary<string, object> data, SimpleTable table)
            : this(table)
        {
            Parse(data);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Found by a linear search of Table.Rows each time it is read. It is -1 while the row is
        /// not in that collection, and then the serializers cannot look up its cells.
        /// </summary>
        public int Index
        {
            get
            {
                return Table.Rows.IndexOf(this);
            }
        }

        public SimpleTable Table
        {
            get;
            // Settable within the assembly, so the table that Index and the serializers consult
            // can be changed after construction.
            internal set;
        }

        #endregion

        #region Methods

        #region Internal

        /// <summary>
        /// Writes each cell as an Int32 byte count followed by its bytes. This is the layout
        /// Parse(byte[]) reads and the payload that SimpleTableRowCollection.ToByteArray prefixes
        /// with its own length.
        /// </summary>
        internal byte[] ToBinary()
        {
            using (var ms = new System.IO.MemoryStream())
            using (var bw = new System.IO.BinaryWriter(ms))
            {
                // The foreach casts each element of the row's cell list to SimpleTableCell.
                foreach (SimpleTableCell cell in Table.Cells[Index])
                {
                    var data = cell.ToBinary();
                    bw.Write(data.Length);
                    bw.Write(data);
                }

                return ms.ToArray();
            }
        }

        /// <summary>
        /// Produces a whole object of the form {"row":[cell,cell]} with one cell per line and "]}"
        /// on the last line. This matches the key Parse(Dictionary) looks for.
        /// </summary>
        internal string ToJSON()
        {
            StringBuilder res = new StringBuilder();

            res.AppendLine("{");

            res.AppendFormat("\"{0}\":[{1}", STORAGE_ROOT, Environment.NewLine);
            // Iterates by column count rather than by the number of cells stored. This relies on
            // every cell list having exactly one cell per column, which the byte and XML parsers
            // enforce.
            for (int i = 0; i < Table.Columns.Count; i++)
            {
                if (i < Table.Columns.Count - 1)
                    res.AppendLine(Table.Cells[Index][i].ToJSON() + ",");
                else
                    res.AppendLine(Table.Cells[Index][i].ToJSON());
            }
            res.Append("]");

            res.AppendLine("}");

            return res.ToString();
        }

        internal XElement ToXElement()
        {
            XElement xe = new XElement(STORAGE_ROOT);

            foreach (SimpleTableCell cell in Table.Cells[Index])
                xe.Add(cell.ToXElement());

            return xe;
        }

        #endregion

        #region Auxilliary

        /// <summary>
        /// An empty array makes the first ReadInt32 fail, which surfaces as a FormatException. On
        /// any failure nothing is appended to Table.Cells, because the cells are held in a local
        /// list until the end.
        /// </summary>
        private void Parse(byte[] data)
        {
            using (var ms = new System.IO.MemoryStream(data))
            using (var br = new System.IO.BinaryReader(ms))
                try
                {
                    int count = 0;
                    long length = 0;
                    long bytesLength = br.ReadInt32();
                    List<SimpleTableCell> cells = new List<SimpleTableCell>();
                    while (bytesLength != 0)
                    {
                        // Stops as soon as a record would need a column that does not exist. With
                        // zero columns, the first record already fails here.
                        if (count >= Table.Columns.Count)
                            throw new FormatException(Resources.Table_ToManyCellsInRow);

                        // Each cell is parsed against the column at the same position, so the
                        // record order must match the column order.
                        cells.Add(Table.ParseCell(br.ReadBytes((int)bytesLength), this, Table.Columns[count]));

                        length += sizeof(int);
                        length += bytesLength;
                        // Counts the prefix plus the payload, and stops once the bytes consumed
                        // reach the data length. For a 3-column table whose data holds two
                        // records, count ends at 2, and the check below then fails.
                        if (length < data.Length)
                            bytesLength = br.ReadInt32();
                        else
                            bytesLength = 0;

                        ++count;
                    }

                    // Rejects short rows, so every list appended to Table.Cells has exactly
                    // Table.Columns.Count cells.
                    if (count < Table.Columns.Count)
                        throw new FormatException(Resources.Table_ToFewCellsInRow);

                    Table.Cells.Add(cells);
                }
                catch (FormatException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new FormatException(Resources.DataHasErrors, ex);
                }
        }

        private void Parse(XElement xe)
        {
            // This check sits outside the try, so its specific message is not replaced by the
            // generic one.
            if (xe.Name != STORAGE_ROOT)
                throw new FormatException(Resources.Table_DataIsNotRowRepresentation);

            try
            {
                int count = 0;
                List<SimpleTableCell> cells = new List<SimpleTableCell>();
                // Only direct children named cell are counted; other children are ignored and do
                // not trigger the count checks.
                foreach (var xcell in xe.Elements("cell"))
                {
                    if (count >= Table.Columns.Count)
                        throw new FormatException(Resources.Table_ToManyCellsInRow);

                    cells.Add(Table.ParseCell(xcell, this, Table.Columns[count]));

                    ++count;
                }

                if (count < Table.Columns.Count)
                    throw new FormatException(Resources.Table_ToFewCellsInRow);

                Table.Cells.Add(cells);
            }
            catch (FormatException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new FormatException(Resources.DataHasErrors, ex);
            }
        }

        /// <summary>
        /// Unlike the other parsers, this one returns without appending any cell list when the
        /// "row" key is missing or does not hold an ArrayList. It also enforces no exact cell count
        /// in that case.
        /// </summary>
        private void Parse(Dictionary<string, object> data)
        {
            try
            {
                if (!data.ContainsKey(STORAGE_ROOT))
                    return;

                if (!(data[STORAGE_ROOT] is ArrayList cells))
                    return;

                int count = 0;
                List<SimpleTableCell> parsedCells = new List<SimpleTableCell>();
                // Each entry is cast to a Dictionary<string, object>. Another entry type fails the
                // cast, and that surfaces as a FormatException.
                foreach (Dictionary<string, object> cell in cells)
                {
                    if (count >= Table.Columns.Count)
                        throw new FormatException(Resources.Table_ToManyCellsInRow);

                    parsedCells.Add(Table.ParseCell(cell, this, Table.Columns[count]));

                    ++count;
                }

                if (count < Table.Columns.Count)
                    throw new FormatException(Resources.Table_ToFewCellsInRow);

                Table.Cells.Add(parsedCells);
            }
            catch (FormatException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new FormatException(Resources.DataHasErrors, ex);
            }
        }

        #region COM

        /// <summary>
        /// The COM interface members forward to the class members, so COM callers see the same
        /// searched Index and the same owning table.
        /// </summary>
        int ISimpleTableRow.Index => Index;

        ISimpleTable ISimpleTableRow.Table => Table;

        #endregion

        #endregion

        #endregion
    }
}
