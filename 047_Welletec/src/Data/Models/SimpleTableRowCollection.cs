/*
 * Keeps a table's rows in an observable list and converts them to and from length-prefixed binary,
 * a "rows" JSON property and a rows XML element. Each parsing constructor clears the list, then
 * creates one SimpleTableRow per record, passing in the owning table. That row constructor appends
 * the row's cell list to Table.Cells before the row is added here, so rows and cell lists are
 * appended in the same order. The public index-based members clamp the index and leave both the
 * decision and the change to the table. The internal Add, Insert and Remove touch the list
 * directly, and the explicit interface members forward to the public ones.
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

    public class SimpleTableRowCollection : ProtectedObservableCollection<SimpleTableRow>, ISimpleTableRowCollection
    {
        #region Constants

        /// <summary>
        /// Element name for ToXElement and Parse(XElement), and the JSON property name written by
        /// ToJSON.
        /// </summary>
        internal const string STORAGE_ROOT = "rows";

        #endregion

        #region Construction and destruction

        /// <summary>
        /// Every parsing constructor chains here, so Table is set before any row is built against
        /// it.
        /// </summary>
        internal SimpleTableRowCollection(SimpleTable table)
            : base()
        {
            if (table is null)
                throw new ArgumentNullException(nameof(table));

            Table = table;
        }

        internal SimpleTableRowCollection(byte[] data, SimpleTable table)
            : this(table)
        {
            Parse(data);
        }

        internal SimpleTableRowCollection(XElement xe, SimpleTable table)
            : this(table)
        {
            Parse(xe);
        }

        internal SimpleTableRowCollection(ArrayList data, SimpleTable table)
            : this(table)
        {
            Parse(data);
        }

        #endregion

        #region Properties

        public SimpleTable Table
        {
            get;
        }

        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Clamps the index into 0..Count before asking the table. For example, with Count 4, an
        /// index of 9 becomes 4.
        /// </summary>
        public bool CanInsert(int index)
        {
            if (index < 0)
                index = 0;
            else if (index > Count)
                index = Count;

            return Table.CanInsertRow(index);
        }

        /// <summary>
        /// Clamps into 0..Count-1. On an empty collection a non-negative index becomes -1, and that
        /// value reaches Table.CanRemoveRow.
        /// </summary>
        public bool CanRemove(int index)
        {
            if (index < 0)
                index = 0;
            else if (index >= Count)
                index = Count - 1;

            return Table.CanRemoveRow(index);
        }

        /// <summary>
        /// Returns null when the table refuses. The new row and any change to this list come from
        /// Table.InsertRow, not from this method.
        /// </summary>
        public SimpleTableRow Insert(int index)
        {
            if (index < 0)
                index = 0;
            else if (index > Count)
                index = Count;

            if (!CanInsert(index))
                return null;

            return Table.InsertRow(index);
        }

        /// <summary>
        /// Returns false when the table refuses after clamping; otherwise the result of
        /// Table.RemoveRow is returned.
        /// </summary>
        public bool Remove(int index)
        {
            if (index < 0)
                index = 0;
            else if (index >= Count)
                index = Count - 1;

            if (!CanRemove(index))
                return false;

            return Table.RemoveRow(index);
        }

        #endregion

        #region Internal

        /// <summary>
        /// Hides the base Add so that only code in this assembly adds rows, and rejects null.
        /// </summary>
        internal new void Add(SimpleTableRow item)
        {
            if (item is null)
                throw new ArgumentNullException(nameof(item));

            base.Add(item);
        }

        internal new void Insert(int index, SimpleTableRow item)
        {
            if (item is null)
                throw new ArgumentNullException(nameof(item));

            base.Insert(index, item);
        }

        /// <summary>
        /// Passes the item straight to the base class without a null check, unlike Add and Insert.
        /// </summary>
        internal new bool Remove(SimpleTableRow item)
        {
            return base.Remove(item);
        }

        /// <summary>
        /// Nests two levels of length prefixes: each row record is an Int32 length followed by the
        /// row's own length-prefixed cells. For example, a row with cells of 5 and 3 bytes has a
        /// 16-byte payload, written as a 20-byte record.
        /// </summary>
        internal byte[] ToByteArray()
        {
            using (var ms = new System.IO.MemoryStream())
            {
                using (var bw = new System.IO.BinaryWriter(ms))
                {
                    foreach (var tcol in this)
                    {
                        var data = tcol.ToBinary();
                        bw.Write(data.Length);
                        bw.Write(data);
                    }
                }

                // Runs after the writer is disposed and the stream closed; MemoryStream.ToArray
                // still returns the data in that state.
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Emits "rows":[ followed by one {"row":[...]} object per line, with commas between them.
        /// The result is a property fragment that the caller must wrap.
        /// </summary>
        internal string ToJSON()
        {
            StringBuilder res = new StringBuilder();

            res.AppendFormat("\"{0}\":[{1}", STORAGE_ROOT, Environment.NewLine);
            foreach (var trow in this)
            {
                // The comma decision uses the position found by IndexOf, so only the last row's
                // line has no trailing comma.
                if (IndexOf(trow) < Count - 1)
                    res.AppendLine(trow.ToJSON() + ",");
                else
                    res.AppendLine(trow.ToJSON());
            }
            res.Append("]");

            return res.ToString();
        }

        internal XElement ToXElement()
        {
            XElement xe = new XElement(STORAGE_ROOT);

            foreach (var trow in this)
                xe.Add(trow.ToXElement());

            return xe;
        }

        #endregion

        #region Auxilliary

        /// <summary>
        /// Reads row records until a zero prefix is met or the bytes consumed reach data.Length. An
        /// empty array fails on the first ReadInt32 and surfaces as a FormatException.
        /// </summary>
        private void Parse(byte[] data)
        {
            // Clears only this list of rows; the table's cell lists are not touched here.
            Clear();

            using (var ms = new System.IO.MemoryStream(data))
            using (var br = new System.IO.BinaryReader(ms))
                try
                {
                    long length = 0;
                    long bytesLength = br.ReadInt32();
                    while (bytesLength != 0)
                    {
                        // Each row record's payload is passed whole to the row constructor, which
                        // splits it into cells and appends them to Table.Cells.
                        var trow = new SimpleTableRow(br.ReadBytes((int)bytesLength), Table);
                        Add(trow);

                        length += sizeof(int);
                        length += bytesLength;

                        // Counts the 4-byte prefix plus the payload. For two 20-byte records in 48
                        // bytes, the count reaches 24 and then 48, which ends the loop.
                        bytesLength = length < data.Length ? br.ReadInt32() : 0;
                    }
                }
                catch (FormatException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Any non-format failure, including one raised inside a row constructor, is
                    // rethrown as FormatException with the original as the inner exception.
                    throw new FormatException(Resources.DataHasErrors, ex);
                }
        }

        private void Parse(XElement xe)
        {
            Clear();

            // This check is outside the try, so the mismatch keeps its own resource message.
            if (xe.Name != STORAGE_ROOT)
                throw new FormatException(Resources.Table_DataIsNotStylesCollectionRepresentation);

            try
            {
                // Only direct children named row are read; if there are none, the collection stays
                // empty.
                List<XElement> xrows = xe.Elements(SimpleTableRow.STORAGE_ROOT)?.ToList();
                if (xrows?.Any() == true)
                {
                    foreach (var row in xrows)
                        Add(new SimpleTableRow(row, Table));
                }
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
        /// Each entry must be a Dictionary&lt;string, object&gt; that holds a "row" key. An entry
        /// lacking that key still yields a row, but no cells are appended for it.
        /// </summary>
        private void Parse(ArrayList data)
        {
            Clear();

            try
            {
                foreach (var arr in data)
                Add(new SimpleTableRow((Dictionary<string, object>)arr, Table));
            }
            catch (FormatException)
            {
                throw;
            }
            catch(Exception ex)
            {
                throw new FormatException(Resources.DataHasErrors, ex);
            }
        }

        #region COM

        int ISimpleTableRowCollection.Count => Count;

        ISimpleTable ISimpleTableRowCollection.Table => Table;

        ISimpleTableRow ISimpleTableRowCollection.this[int index] => this[index];

        bool ISimpleTableRowCollection.CanInsert(int index) => CanInsert(index);

        bool ISimpleTableRowCollection.CanRemove(int index) => CanRemove(index);

        /// <summary>
        /// An argument that is null or not a SimpleTableRow gives false instead of throwing.
        /// </summary>
        bool ISimpleTableRowCollection.Contains(ISimpleTableRow row) => row is SimpleTableRow _col && Contains(_col);

        /// <summary>
        /// An argument that is null or not a SimpleTableRow gives -1, the same value as "not
        /// found".
        /// </summary>
        int ISimpleTableRowCollection.IndexOf(ISimpleTableRow row) => row is SimpleTableRow _col ? IndexOf(_col) : -1;

        ISimpleTableRow ISimpleTableRowCollection.Insert(int index) => Insert(index);

        bool ISimpleTableRowCollection.Remove(int index) => Remove(index);

        #endregion

        #endregion

        #endregion
    }
}
