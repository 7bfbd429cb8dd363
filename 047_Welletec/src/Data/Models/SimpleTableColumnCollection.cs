/*
 * Keeps a table's columns in an observable list and converts them to and from three storage forms:
 * length-prefixed binary, a JSON property fragment and XML under a columns element. The three
 * parsing constructors each clear the list, then build every column against the same owning table
 * and add it here. Failures met while reading records are wrapped in a FormatException. The public
 * index-based CanInsert, CanRemove, Insert and Remove clamp the index into range and hand both the
 * decision and the change to the owning table. The internal Add, Insert and Remove change the list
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

    public sealed class SimpleTableColumnCollection : ProtectedObservableCollection<SimpleTableColumn>, ISimpleTableColumnCollection
    {
        #region Constants

        /// <summary>
        /// Element name written by ToXElement and required by Parse(XElement), and the property
        /// name used by ToJSON.
        /// </summary>
        internal const string STORAGE_ROOT = "columns";

        #endregion

        #region Construction and destruction

        /// <summary>
        /// Every other constructor chains here, so Table is set before any Parse call builds
        /// columns against it.
        /// </summary>
        internal SimpleTableColumnCollection(SimpleTable table)
            : base()
        {
            if (table is null)
                throw new ArgumentNullException(nameof(table));
            Table = table;
        }

        internal SimpleTableColumnCollection(byte[] data, SimpleTable table)
            : this(table)
        {
            Parse(data);
        }

        internal SimpleTableColumnCollection(XElement xe, SimpleTable table)
            : this(table)
        {
            Parse(xe);
        }

        internal SimpleTableColumnCollection(ArrayList data, SimpleTable table)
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
        /// Clamps the index into the insertable range 0..Count before asking the table. For
        /// example, with Count 3, an index of 7 becomes 3 and -2 becomes 0.
        /// </summary>
        public bool CanInsert(int index)
        {
            if (index < 0)
                index = 0;
            else if (index > Count)
                index = Count;

            return Table.CanInsertColumn(index);
        }

        /// <summary>
        /// Clamps into 0..Count-1. On an empty collection a non-negative index becomes -1 and a
        /// negative one becomes 0, and that value is what reaches Table.CanRemoveColumn.
        /// </summary>
        public bool CanRemove(int index)
        {
            if (index < 0)
                index = 0;
            else if (index >= Count)
                index = Count - 1;

            return Table.CanRemoveColumn(index);
        }

        /// <summary>
        /// Returns null when the table refuses the insertion. This method does not add to the list
        /// itself; the column returned and any change to the list come from Table.InsertColumn.
        /// </summary>
        public SimpleTableColumn Insert(int index)
        {
            if (index < 0)
                index = 0;
            else if (index > Count)
                index = Count;

            if (!CanInsert(index))
                return null;

            return Table.InsertColumn(index);
        }

        /// <summary>
        /// Clamps the same way as CanRemove and returns false when the table refuses. The removal
        /// itself is done by Table.RemoveColumn.
        /// </summary>
        public bool Remove(int index)
        {
            if (index < 0)
                index = 0;
            else if (index >= Count)
                index = Count - 1;

            if (!CanRemove(index))
                return false;

            return Table.RemoveColumn(index);
        }

        #endregion

        #region Internal

        /// <summary>
        /// Hides the base Add so that only code in this assembly can add columns, and rejects null.
        /// </summary>
        internal new void Add(SimpleTableColumn item)
        {
            if (item is null)
                throw new ArgumentNullException(nameof(item));

            base.Add(item);
        }

        internal new void Insert(int index, SimpleTableColumn item)
        {
            if (item is null)
                throw new ArgumentNullException(nameof(item));

            base.Insert(index, item);
        }

        /// <summary>
        /// Unlike Add and Insert, this does not check for null and passes the item straight to the
        /// base class.
        /// </summary>
        internal new bool Remove(SimpleTableColumn item)
        {
            return base.Remove(item);
        }

        /// <summary>
        /// Writes each column as an Int32 byte count followed by that many bytes, the layout
        /// Parse(byte[]) reads. For example, two columns of 10 and 6 bytes give 4+10+4+6 = 24
        /// bytes.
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

                // Runs after the writer is disposed, which also closes the stream;
                // MemoryStream.ToArray still returns the written bytes from a closed stream.
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Produces a bare "columns":[...] property with one column per line rather than a complete
        /// JSON object, so the caller must place it inside an object.
        /// </summary>
        internal string ToJSON()
        {
            StringBuilder res = new System.Text.StringBuilder();

            res.AppendFormat("\"{0}\":[{1}", STORAGE_ROOT, Environment.NewLine);
            foreach (var tcol in this)
            {
                // Adds a separating comma to every column but the last one found by IndexOf. With
                // three columns, the first two lines end in a comma.
                if (IndexOf(tcol) < Count - 1)
                    res.AppendLine(tcol.ToJSON() + ",");
                else
                    res.AppendLine(tcol.ToJSON());
            }
            res.Append("]");

            return res.ToString();
        }

        internal XElement ToXElement()
        {
            XElement xe = new XElement(STORAGE_ROOT);

            foreach (var tcol in this)
                xe.Add(tcol.ToXElement());

            return xe;
        }

        #endregion

        #region Auxilliary

        /// <summary>
        /// Reads records until a zero length prefix is met or the bytes consumed reach data.Length.
        /// An empty array makes the first ReadInt32 fail, and that failure surfaces as a
        /// FormatException.
        /// </summary>
        private void Parse(byte[] data)
        {
            // Clearing first makes parsing replace the contents. Columns added before a failing
            // record stay in the list.
            Clear();

            using (var ms = new System.IO.MemoryStream(data))
            using (var br = new System.IO.BinaryReader(ms))
                try
                {
                    long length = 0;
                    long bytesLength = br.ReadInt32();
                    // A zero length prefix ends the loop just as reaching the end of the data
                    // does.
                    while (bytesLength != 0)
                    {
                        var tcol = new SimpleTableColumn(br.ReadBytes((int)bytesLength), Table);
                        Add(tcol);   

                        length += sizeof(int);
                        length += bytesLength;

                        // Counts the 4-byte prefix plus the payload. For 24 bytes holding records
                        // of 10 and 6, the count goes to 14, so the next prefix is read, then to
                        // 24, which stops the loop.
                        bytesLength = length < data.Length ? br.ReadInt32() : 0;
                    }
                }
                catch (FormatException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Failures other than FormatException, such as a truncated stream or a
                    // too-large length prefix, are rethrown as FormatException with the original
                    // as the inner exception.
                    throw new FormatException(Resources.DataHasErrors, ex);
                }
        }

        private void Parse(XElement xe)
        {
            Clear();

            // Because this check sits before the try, the name mismatch raises its own message
            // instead of the generic one.
            if (xe.Name != STORAGE_ROOT)
                throw new FormatException(Resources.Table_DataIsNotColumnsCollectionRepresentation);

            try
            {
                // Only direct children named column are read, and other children are ignored; with
                // no such children the collection stays empty.
                List<XElement> xcols = xe.Elements("column")?.ToList();
                if (xcols?.Any() == true)
                {
                    foreach (var xcol in xcols)
                        Add(new SimpleTableColumn(xcol, Table));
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
        /// Each entry must be a Dictionary&lt;string, object&gt;. Any other entry type, or a null
        /// list, makes the foreach or cast fail, and that surfaces as a FormatException.
        /// </summary>
        private void Parse(ArrayList data)
        {
            Clear();

            try
            {
                foreach (var arr in data)
                Add(new SimpleTableColumn((Dictionary<string, object>)arr, Table));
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

        #region Com

        int ISimpleTableColumnCollection.Count => Count;

        ISimpleTable ISimpleTableColumnCollection.Table => Table;

        ISimpleTableColumn ISimpleTableColumnCollection.this[int index] => this[index];

        bool ISimpleTableColumnCollection.CanInsert(int index) => CanInsert(index);

        bool ISimpleTableColumnCollection.CanRemove(int index) => CanRemove(index);

        /// <summary>
        /// An argument that is null or of another implementation of the interface yields false
        /// instead of throwing.
        /// </summary>
        bool ISimpleTableColumnCollection.Contains(ISimpleTableColumn col) => col is SimpleTableColumn _col && Contains(_col);

        /// <summary>
        /// An argument that is null or not a SimpleTableColumn yields -1, matching the "not found"
        /// value of IndexOf.
        /// </summary>
        int ISimpleTableColumnCollection.IndexOf(ISimpleTableColumn col) => col is SimpleTableColumn _col ? IndexOf(_col) : -1;

        ISimpleTableColumn ISimpleTableColumnCollection.Insert(int index) => Insert(index);

        bool ISimpleTableColumnCollection.Remove(int index) => Remove(index);

        #endregion

        #endregion

        #endregion
    }
}
