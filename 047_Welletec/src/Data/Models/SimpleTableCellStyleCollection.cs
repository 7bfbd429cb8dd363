/*
 * Keeps a table's cell styles as an observable list addressed by index or by name, and reads and
 * writes the whole list in binary, JSON and XML by passing each entry to SimpleTableCellStyle.
 * Every style it creates receives the collection's table, which is fixed at construction. Lookup
 * by name, add-by-name, contains, index-of and removal by name all go through GetStyleByName.
 * Removal detaches the style from its table and clears it from every cell that references it
 * before dropping it from the list. The parse methods rethrow a style's FormatException unchanged
 * and wrap any other failure in a FormatException.
 */
using Welletec.Collections;
using Welletec.Data.ComInterop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Linq;

namespace Welletec.Data.Models
{
    public class SimpleTableCellStyleCollection : ProtectedObservableCollection<SimpleTableCellStyle>, ISimpleTableCellStyleCollection
    {
        #region Constants
        /// <summary>
        /// Root element name in XML and member name of the array in JSON.
        /// </summary>
        protected internal const string STORAGE_ROOT = "styles";
        #endregion

        #region Constructors
        /// <summary>
        /// The table is required because RemoveStyleFromCells walks its cells and every created
        /// style is bound to it.
        /// </summary>
        internal SimpleTableCellStyleCollection(SimpleTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            Table = table;
        }

        /// <summary>
        /// Reads a sequence of length-prefixed style records as written by ToByteArray.
        /// </summary>
        internal SimpleTableCellStyleCollection(byte[] data, SimpleTable table) : this(table)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Parse(data);
        }

        internal SimpleTableCellStyleCollection(XElement xe, SimpleTable table) : this(table)
        {
            if (xe == null)
            {
                throw new ArgumentNullException("xe");
            }
            Parse(xe);
        }

        /// <summary>
        /// Takes one dictionary per style, each read by the style's dictionary parser.
        /// </summary>
        internal SimpleTableCellStyleCollection(ArrayList data, SimpleTable table):this(table)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Parse(data);
        }
        #endregion

        #region Properties
        public SimpleTable Table { get; }

        /// <summary>
        /// An unknown name throws ArgumentOutOfRangeException here, whereas GetStyleByName returns
        /// null.
        /// </summary>
        public SimpleTableCellStyle this[string name]
        {
            get
            {
                var style = GetStyleByName(name);
                if (style != null)
                {
                    return style;
                }
                throw new ArgumentOutOfRangeException("name");
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns the existing style when the name is already present, so calling Add("Header")
        /// twice gives the same object and one entry. A name that fails the pattern throws from the
        /// style constructor.
        /// </summary>
        public SimpleTableCellStyle Add(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            var style = GetStyleByName(name);
            if (style == null)
            {
                style = new SimpleTableCellStyle(name, Table);
                Add(style);
            }
            return style;
        }

        public bool Contains(string data)
        {
            return GetStyleByName(data) != null;
        }

        public int IndexOf(string name)
        {
            var style = GetStyleByName(name);
            return style != null ? IndexOf(style) : -1;
        }

        /// <summary>
        /// Only a style held by this collection is detached; null or a style from elsewhere returns
        /// false and leaves every cell unchanged.
        /// </summary>
        public bool Remove(SimpleTableCellStyle style)
        {
            if (style == null)
            {
                return false;
            }
            if (!Contains(style))
            {
                return false;
            }
            // The style's Table is cleared first, but the cell walk uses the collection's own
            // Table, so it still reaches the cells.
            style.Table = null;
            RemoveStyleFromCells(style);
            return base.Remove(style);
        }

        public bool Remove(string name)
        {
            var style = GetStyleByName(name);
            if (style != null)
            {
                style.Table = null;
                RemoveStyleFromCells(style);
                return base.Remove(style);
            }
            return false;
        }

        /// <summary>
        /// Writes each style as a 4-byte length followed by that many bytes: styles of 30 and 40
        /// bytes give 4+30+4+40 = 78 bytes. With no styles the result is empty.
        /// </summary>
        protected internal byte[] ToByteArray()
        {
            using (var ms = new MemoryStream())
            {
                using (var writer = new BinaryWriter(ms))
                {
                    foreach (var item in this)
                    {
                        var data = item.ToBinary();
                        writer.Write(data.Length);
                        writer.Write(data);
                    }
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Produces a "styles":[...] member fragment rather than a complete object, for placing
        /// inside an enclosing JSON object.
        /// </summary>
        protected internal string ToJSON()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("\"{0}\":[{1}", STORAGE_ROOT, Environment.NewLine);
            foreach (var item in this)
            {
                // Adds a comma after every entry but the last. IndexOf searches the list once for
                // each item.
                if (IndexOf(item) < Count - 1)
                {
                    sb.AppendLine(item.ToJSON() + ",");
                }
                else
                {
                    sb.AppendLine(item.ToJSON());
                }
            }
            sb.Append("]");

            return sb.ToString();
        }

        protected internal XElement ToXElement()
        {
            var xe = new XElement(STORAGE_ROOT);
            foreach (var item in this)
            {
                xe.Add(item.ToXElement());
            }
            return xe;
        }

        /// <summary>
        /// position counts the bytes consumed so the loop stops at the end of the data. In the
        /// 78-byte example it is 34 after the first style and 78 after the second, so no further
        /// length is read. A zero length also ends the loop. An empty array fails on the first
        /// ReadInt32 and is reported as FormatException.
        /// </summary>
        protected void Parse(byte[] data)
        {
            using (var ms = new MemoryStream(data))
            {
                using (var reader = new BinaryReader(ms))
                {
                    try
                    {
                        long position = 0;
                        var count = reader.ReadInt32();
                        while (count != 0)
                        {
                            var newStyle = new SimpleTableCellStyle(reader.ReadBytes(count), Table);
                            Add(newStyle);
                            position += 4;
                            position += count;
                            count = position < data.Length ? reader.ReadInt32() : 0;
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
            }
        }

        /// <summary>
        /// Rejects roots not named "styles"; only child elements named "style" are read, and any
        /// other children are ignored.
        /// </summary>
        protected void Parse(XElement xe)
        {
            if(xe.Name != STORAGE_ROOT)
            {
                throw new FormatException(Resources.Table_DataIsNotStylesCollectionRepresentation);
            }
            try
            {
                var list = xe.Elements(SimpleTableCellStyle.STORAGE_ROOT).ToList();
                if (!list.Any())
                {
                    return;
                }
                foreach (var item in list)
                {
                    Add(new SimpleTableCellStyle(item, Table));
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
        /// Each entry must be a Dictionary&lt;string, object&gt;; any other item makes the foreach
        /// cast throw InvalidCastException, which is reported as FormatException.
        /// </summary>
        protected void Parse(ArrayList data)
        {
            try
            {
                foreach (Dictionary<string, object> item in data)
                {
                    Add(new SimpleTableCellStyle(item, Table));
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
        /// Compares names with case sensitivity. SingleOrDefault throws InvalidOperationException
        /// if two entries share a name.
        /// </summary>
        private SimpleTableCellStyle GetStyleByName(string name)
        {
            return this.SingleOrDefault(item => item.Name == name);
        }

        /// <summary>
        /// Compares by reference, so only cells holding this exact instance lose their style.
        /// </summary>
        private void RemoveStyleFromCells(SimpleTableCellStyle style)
        {
            foreach (var row in Table.Cells)
            {   
                foreach (var cell in row)
                {
                    if(cell.Style == style)
                    {
                        cell.Style = null;
                    }
                }
            }
        }
        #endregion

        #region ISimpleTableCellStyleCollection Members
        int ISimpleTableCellStyleCollection.Count
        {
            get { return Count; }
        }

        ISimpleTable ISimpleTableCellStyleCollection.Table
        {
            get { return Table; }
        }

        ISimpleTableCellStyle ISimpleTableCellStyleCollection.this[int index]
        {
            get { return this[index]; }
        }

        ISimpleTableCellStyle ISimpleTableCellStyleCollection.this[string name]
        {
            get { return this[name]; }
        }

        ISimpleTableCellStyle ISimpleTableCellStyleCollection.Add(string name)
        {
            return Add(name);
        }

        bool ISimpleTableCellStyleCollection.Contains(string name)
        {
            return Contains(name);
        }

        /// <summary>
        /// Only this concrete style type can be a member, so any other implementation gives false
        /// here and -1 from IndexOf.
        /// </summary>
        bool ISimpleTableCellStyleCollection.Contains(ISimpleTableCellStyle style)
        {
            return style is SimpleTableCellStyle && Contains(style as SimpleTableCellStyle);
        }

        int ISimpleTableCellStyleCollection.IndexOf(ISimpleTableCellStyle style)
        {
            return style is SimpleTableCellStyle ? IndexOf(style as SimpleTableCellStyle) : -1;
        }

        int ISimpleTableCellStyleCollection.IndexOf(string name)
        {
            return IndexOf(name);
        }

        bool ISimpleTableCellStyleCollection.Remove(string name)
        {
            return Remove(name);
        }

        bool ISimpleTableCellStyleCollection.Remove(ISimpleTableCellStyle style)
        {
            return style is SimpleTableCellStyle && Remove(style as SimpleTableCellStyle);
        }
        #endregion
    }
}
