/*
 * Represents one table column whose only stored value is its width, 150 by default, and converts
 * it to and from a 4-byte binary record, a JSON object, an XML "column" element and a dictionary.
 * The column's position is not stored; each read computes it from the table's column list. Both
 * the XML and the JSON forms name the width "weight", and each parser reads that same name.
 */
using Welletec.Data.ComInterop;
using System;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace Welletec.Data.Models
{
    public sealed class SimpleTableColumn : ObservableObject, ISimpleTableColumn
    {
        #region Constants
        /// <summary>
        /// The width is stored under the name "weight" in both XML and JSON.
        /// </summary>
        internal const string STORAGE_ROOT = "column", STORAGE_ROOT_WEIGHT = "weight";
        #endregion

        #region Fields
        private int _Width;
        #endregion

        #region Constructors
        internal SimpleTableColumn(SimpleTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            Table = table;
            _Width = 150;
        }

        /// <summary>
        /// Reads the 4-byte width written by ToBinary.
        /// </summary>
        internal SimpleTableColumn(byte[] data, SimpleTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            Table = table;
            Parse(data);
        }

        internal SimpleTableColumn(XElement xe, SimpleTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            Table = table;
            Parse(xe);
        }

        internal SimpleTableColumn(System.Collections.Generic.Dictionary<string, object> data, SimpleTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            Table = table;
            Parse(data);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Searches the table's column list on each call, so a column that is not in that list
        /// returns -1.
        /// </summary>
        public int Index
        {
            get { return Table.Columns.IndexOf(this); }
        }

        public SimpleTable Table { get; internal set; }

        /// <summary>
        /// There is no range check, so zero or negative widths are stored as given.
        /// </summary>
        public int Width
        {
            get { return _Width; }
            set
            {
                if(_Width == value)
                {
                    return;
                }
                _Width = value;
                OnPropertyChanged("Width");
            }
        }
        #endregion

        #region Methods
        internal byte[] ToBinary()
        {
            using(var ms = new MemoryStream())
            {
                using(var writer = new BinaryWriter(ms))
                {
                    writer.Write(_Width);
                    return ms.ToArray();
                }
            }
        }

        internal string ToJSON()
        {
            var sb = new StringBuilder();
            sb.AppendLine("{");
            // The width is written quoted and so reaches the dictionary parser as text; that
            // parser's ToString call also accepts a plain number.
            sb.AppendFormat("\"{0}\":\"{1}\"{2}", STORAGE_ROOT_WEIGHT, _Width, Environment.NewLine);
            sb.Append("}");

            return sb.ToString();
        }

        internal XElement ToXElement()
        {
            var xe = new XElement(STORAGE_ROOT);
            xe.Add(new XAttribute(STORAGE_ROOT_WEIGHT, _Width));

            return xe;
        }

        /// <summary>
        /// Reads only the first four bytes and ignores any extra bytes. A shorter array throws,
        /// which is reported as FormatException.
        /// </summary>
        private void Parse(byte[] data)
        {
            using(var ms= new MemoryStream(data))
            {
                using(var reader = new BinaryReader(ms))
                {
                    try
                    {
                        _Width = reader.ReadInt32();
                    }
                    catch (Exception ex)
                    {
                        throw new FormatException(Resources.DataHasErrors, ex);
                    }
                }
            }
        }

        private void Parse(XElement xe)
        {
            if(xe.Name != STORAGE_ROOT)
            {
                throw new FormatException(Resources.Table_DataIsNotColumnRepresentation);
            }
            try
            {
                var xa = xe.Attribute(STORAGE_ROOT_WEIGHT);
                // A missing attribute gives 150. The value is parsed with the current culture,
                // whereas the style parser uses the invariant culture.
                _Width = xa != null ? int.Parse(xa.Value) : 150;
            }
            catch (Exception ex)
            {
                throw new FormatException(Resources.DataHasErrors, ex);
            }
        }

        private void Parse(System.Collections.Generic.Dictionary<string, object> data)
        {
            try
            {
                // A missing key gives 150; text that is not an integer is reported as
                // FormatException.
                _Width = data.ContainsKey(STORAGE_ROOT_WEIGHT) ? int.Parse(data[STORAGE_ROOT_WEIGHT].ToString()) : 150;
            }
            catch (Exception ex)
            {
                throw new FormatException(Resources.DataHasErrors, ex);
            }
        }
        #endregion

        #region ISimpleTableColumn Members
        int ISimpleTableColumn.Index
        {
            get { return Table.Columns.IndexOf(this); }
        }

        ISimpleTable ISimpleTableColumn.Table
        {
            get { return Table; }
        }

        int ISimpleTableColumn.Width
        {
            get { return Width; }
            set { Width = value; }
        }
        #endregion
    }
}
