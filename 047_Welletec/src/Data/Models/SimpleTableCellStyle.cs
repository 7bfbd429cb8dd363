/*
 * Holds one named table cell style (background and foreground colors, font size, weight and style)
 * and converts it to and from three storage forms: a binary record, JSON text and an XML "style"
 * element, with a string-keyed dictionary as the JSON-side input. Every form writes colors as
 * "#AARRGGBB" hex, and every parser reads them back through a hex int.Parse into Color.FromArgb.
 * The parsers assign colors straight to the fields but send font values through the property
 * setters, so sizes are clamped and weight and style are normalized on load. Each parser checks
 * the name against the same pattern the name constructor uses, and a failed parse surfaces as
 * FormatException. A style keeps a reference to its owning table, which the owning collection
 * clears when the style is removed.
 */
using Welletec.Data.ComInterop;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Welletec.Data.Models
{
    public sealed class SimpleTableCellStyle : ObservableObject, ISimpleTableCellStyle
    {
        #region Constants
        /// <summary>
        /// Element, attribute and key names shared by the XML and JSON forms; STORAGE_ROOT_NAME
        /// also serves as the parameter name in the name constructor's exceptions.
        /// </summary>
        internal const string STORAGE_ROOT = "style", STORAGE_ROOT_BACKGROUND = "background",
            STORAGE_ROOT_FONTSIZE = "fontsize", STORAGE_ROOT_FONTSTYLE = "fontstyle",
            STORAGE_ROOT_FONTWEIGHT = "fontweight", STORAGE_ROOT_FOREGROUND = "foreground",
            STORAGE_ROOT_NAME = "name";
        #endregion

        #region Fields
        /// <summary>
        /// Allows only letters, digits, underscore, space and dot, with at least one character:
        /// "Header 1.b" passes and "a,b" fails. Because a quote cannot pass, ToJSON can write the
        /// name without escaping it.
        /// </summary>
        private static readonly Regex _NamePattern = new Regex(@"^[\w .]+$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

        private Color _Background, _Foreground;
        private int _FontSize;
        private string _FontStyle, _FontWeight, _Name; 
        private SimpleTable _Table;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a style with transparent background, black foreground, size 12, and normal
        /// weight and style. An empty name is reported as ArgumentNullException and a name failing
        /// the pattern as ArgumentOutOfRangeException.
        /// </summary>
        internal SimpleTableCellStyle(string name, SimpleTable table)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(STORAGE_ROOT_NAME);
            }
            if (!_NamePattern.IsMatch(name))
            {
                throw new ArgumentOutOfRangeException(STORAGE_ROOT_NAME);
            }
            if(table == null)
            {
                throw new ArgumentNullException("table");
            }
            _Name = name;
            _Background = Color.Transparent;
            _Foreground = Color.Black;
            _FontSize = 12;
            _FontWeight = "normal";
            _FontStyle = "normal";
            _Table = table;
        }

        /// <summary>
        /// Rebuilds a style from one record written by ToBinary. The record carries no table, so
        /// the table comes from the caller and is set before parsing.
        /// </summary>
        internal SimpleTableCellStyle(byte[] data, SimpleTable table)
        {
            if(data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data");
            }
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            _Table = table;
            Parse(data);
        }

        /// <summary>
        /// Rebuilds a style from an element shaped like the output of ToXElement.
        /// </summary>
        internal SimpleTableCellStyle(XElement data, SimpleTable table)
        {
            if(data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            _Table = table;
            Parse(data);
        }

        /// <summary>
        /// Rebuilds a style from a dictionary whose keys are the STORAGE_ROOT_* names.
        /// </summary>
        internal SimpleTableCellStyle(Dictionary<string, object> data, SimpleTable table)
        {
            if(data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            _Table = table;
            Parse(data);
        }
        #endregion

        #region Properties
        public Color Background
        {
            get { return _Background; }
            set
            {
                if (_Background == value)
                {
                    return;
                }
                _Background = value;
                OnPropertyChanged("Background");
            }
        }

        /// <summary>
        /// Negative sizes are stored as 0, so -5 becomes 0. The equality check uses the raw value,
        /// so assigning -5 when the size is already 0 still raises the change notification.
        /// </summary>
        public int FontSize
        {
            get { return _FontSize; }
            set
            {
                if(_FontSize == value)
                {
                    return;
                }
                _FontSize = value > 0 ? value : 0;
                OnPropertyChanged("FontSize");
            }
        }

        public string FontStyle
        {
            get { return _FontStyle; }
            set
            {
                if (_FontStyle == value)
                {
                    return;
                }
                // Matching ignores case and the stored value is lower case: "Italic" stores
                // "italic", and an unknown value such as "underline" stores "normal" instead of
                // throwing. The earlier equality check is case-sensitive, so assigning "Italic"
                // over "italic" still notifies.
                string val = value.ToLower();
                if (val == "oblique" || val == "italic" || val == "normal")
                {
                    _FontStyle = value.ToLower();
                }
                else
                {
                    _FontStyle = "normal";
                }
                OnPropertyChanged("FontStyle");
            }
        }

        public string FontWeight
        {
            get { return _FontWeight; }
            set
            {
                if (_FontWeight == value)
                {
                    return;
                }
                // Uses the same normalization as FontStyle, with bold, bolder, lighter and normal
                // as the allowed values; "600" stores "normal".
                string val = value.ToLower();
                if (val == "bold" || val == "bolder" || val == "lighter" || val == "normal")
                {
                    _FontWeight = value.ToLower();
                }
                else
                {
                    _FontWeight = "normal";
                }
                OnPropertyChanged("FontWeight");
            }
        }

        public Color Foreground
        {
            get { return _Foreground; }
            set
            {
                if (_Foreground == value)
                {
                    return;
                }
                _Foreground = value;
                OnPropertyChanged("Foreground");
            }
        }

        public string Name
        {
            get { return _Name; }
        }

        /// <summary>
        /// The internal setter lets the owning collection detach a removed style by setting this to
        /// null.
        /// </summary>
        public SimpleTable Table
        {
            get { return _Table; }
            internal set { _Table = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes the name, background, foreground, size, weight and style in that order.
        /// BinaryWriter length-prefixes the strings and writes the size as a 4-byte integer.
        /// Parse(byte[]) reads in exactly this order, so the two methods must change together.
        /// </summary>
        internal byte[] ToBinary()
        {
            using (var ms = new MemoryStream())
            {
                using (var writer = new BinaryWriter(ms))
                {
                    writer.Write(_Name);
                    // Colors are written alpha first: black is "#FF000000" and transparent is
                    // "#00FFFFFF".
                    writer.Write(string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", _Background.A, _Background.R, _Background.G, _Background.B));
                    writer.Write(string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", _Foreground.A, _Foreground.R, _Foreground.G, _Foreground.B));
                    writer.Write(_FontSize);
                    writer.Write(_FontWeight);
                    writer.Write(_FontStyle);

                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Builds one JSON object by hand, one member per line, with no escaping of values. That
        /// depends on the name pattern and on the fixed sets of font values. The size is written as
        /// a quoted string, and Parse(Dictionary) expects it in that form.
        /// </summary>
        internal string ToJSON()
        {
            var sb = new StringBuilder();
            sb.AppendLine("{");
            sb.AppendFormat("\"{0}\":\"{1}\",{2}", STORAGE_ROOT_NAME, _Name, Environment.NewLine);
            sb.AppendFormat("\"{0}\":\"{1}\",{2}", STORAGE_ROOT_BACKGROUND,
                string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", _Background.A, _Background.R, _Background.G, _Background.B), Environment.NewLine);
            sb.AppendFormat("\"{0}\":\"{1}\",{2}", STORAGE_ROOT_FOREGROUND,
                string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", _Foreground.A, _Foreground.R, _Foreground.G, _Foreground.B), Environment.NewLine);
            sb.AppendFormat("\"{0}\":\"{1}\",{2}", STORAGE_ROOT_FONTSIZE, _FontSize.ToString(NumberFormatInfo.InvariantInfo), Environment.NewLine);
            sb.AppendFormat("\"{0}\":\"{1}\",{2}", STORAGE_ROOT_FONTWEIGHT, _FontWeight, Environment.NewLine);
            // The last member has no trailing comma, which keeps the object valid JSON.
            sb.AppendFormat("\"{0}\":\"{1}\"{2}", STORAGE_ROOT_FONTSTYLE, _FontStyle, Environment.NewLine);
            sb.Append("}");

            return sb.ToString();
        }

        /// <summary>
        /// Puts the name in an attribute and every other value in a child element; Parse(XElement)
        /// reads this same shape.
        /// </summary>
        internal XElement ToXElement()
        {
            var xe = new XElement(STORAGE_ROOT);
            xe.Add(new XAttribute(STORAGE_ROOT_NAME, _Name));
            xe.Add(new XElement(STORAGE_ROOT_BACKGROUND, string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", _Background.A, _Background.R, _Background.G, _Background.B)));
            xe.Add(new XElement(STORAGE_ROOT_FOREGROUND, string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", _Foreground.A, _Foreground.R, _Foreground.G, _Foreground.B)));
            xe.Add(new XElement(STORAGE_ROOT_FONTSIZE, _FontSize.ToString(NumberFormatInfo.InvariantInfo)));
            xe.Add(new XElement(STORAGE_ROOT_FONTWEIGHT, _FontWeight));
            xe.Add(new XElement(STORAGE_ROOT_FONTSTYLE, _FontStyle));

            return xe;
        }

        /// <summary>
        /// Any read or conversion failure, such as a truncated record or a color string that is not
        /// hex, is rethrown as FormatException with the original exception as the inner exception.
        /// </summary>
        private void Parse(byte[] data)
        {
            using (var ms = new MemoryStream(data))
            {
                using (var reader = new BinaryReader(ms))
                {
                    try
                    {
                        _Name = reader.ReadString();
                        // A hex int.Parse yields the ARGB bits as a signed int: "#FF000000" has
                        // its '#' removed and parses to -16777216, which Color.FromArgb turns back
                        // into opaque black. Replace removes every '#' in the string, not only the
                        // leading one.
                        _Background = Color.FromArgb(int.Parse(reader.ReadString().Replace("#", string.Empty), NumberStyles.HexNumber));
                        _Foreground = Color.FromArgb(int.Parse(reader.ReadString().Replace("#", string.Empty), NumberStyles.HexNumber));
                        // Font values go through the setters, so they are normalized and raise
                        // change notifications while the object is still being constructed.
                        FontSize = reader.ReadInt32();
                        FontWeight = reader.ReadString();
                        FontStyle = reader.ReadString();
                    }
                    catch (Exception ex)
                    {
                        throw new FormatException(Resources.DataHasErrors, ex);
                    }
                }
            }

            // The name is checked after the try block, so these specific messages are not wrapped
            // in the generic DataHasErrors exception.
            if (string.IsNullOrEmpty(_Name))
            {
                throw new FormatException(Resources.Table_StyleNameEmpty);
            }
            if (!_NamePattern.IsMatch(_Name))
            {
                throw new FormatException(Resources.Table_StyleNameContainsInvalidCharacters);
            }
        }

        /// <summary>
        /// Rejects elements not named "style". A missing child element falls back to the name
        /// constructor's default, so an empty style element with only a name attribute yields a
        /// default style with that name.
        /// </summary>
        private void Parse(XElement xe)
        {
            if(xe.Name != STORAGE_ROOT)
            {
                throw new FormatException(Resources.Table_DataIsNotStyleRepresentation);
            }
            // Without the attribute, the name stays unset and the empty check below throws.
            var xa = xe.Attribute(STORAGE_ROOT_NAME);
            if (xa != null)
            {
                _Name = xa.Value;
            }

            if (string.IsNullOrEmpty(_Name))
            {
                throw new FormatException(Resources.Table_StyleNameEmpty);
            }
            if (!_NamePattern.IsMatch(_Name))
            {
                throw new FormatException(Resources.Table_StyleNameContainsInvalidCharacters);
            }
            // The name checks sit outside this try, so only value errors are wrapped as
            // DataHasErrors.
            try
            {
                var xeElement = xe.Element(STORAGE_ROOT_BACKGROUND);
                if (xeElement != null)
                {
                    _Background = Color.FromArgb(int.Parse(xeElement.Value.Replace("#", string.Empty), NumberStyles.HexNumber));
                }
                else
                {
                    _Background = Color.Transparent;
                }

                xeElement = xe.Element(STORAGE_ROOT_FOREGROUND);
                if (xeElement != null)
                {
                    _Foreground = Color.FromArgb(int.Parse(xeElement.Value.Replace("#", string.Empty), NumberStyles.HexNumber));
                }
                else
                {
                    _Foreground = Color.Black;
                }

                xeElement = xe.Element(STORAGE_ROOT_FONTSIZE);
                if (xeElement != null)
                {
                    // The size is parsed with the invariant culture, matching how ToXElement
                    // writes it.
                    FontSize = int.Parse(xeElement.Value, NumberFormatInfo.InvariantInfo);
                }
                else
                {
                    FontSize = 12;
                }

                xeElement = xe.Element(STORAGE_ROOT_FONTWEIGHT);
                if (xeElement != null)
                {
                    FontWeight = xeElement.Value;
                }
                else
                {
                    FontWeight = "normal";
                }

                xeElement = xe.Element(STORAGE_ROOT_FONTSTYLE);
                if (xeElement != null)
                {
                    FontStyle = xeElement.Value;
                }
                else
                {
                    FontStyle = "normal";
                }
            }
            catch (Exception ex)
            {
                throw new FormatException(Resources.DataHasErrors, ex);
            }
        }

        /// <summary>
        /// Absent keys fall back to the same defaults as Parse(XElement). A name value that is not
        /// a string becomes null and fails the empty check.
        /// </summary>
        private void Parse(Dictionary<string, object> data)
        {
            if (data.ContainsKey(STORAGE_ROOT_NAME))
            {
                _Name = data[STORAGE_ROOT_NAME] as string;
            }

            if (string.IsNullOrEmpty(_Name))
            {
                throw new FormatException(Resources.Table_StyleNameEmpty);
            }
            if (!_NamePattern.IsMatch(_Name))
            {
                throw new FormatException(Resources.Table_StyleNameContainsInvalidCharacters);
            }

            try
            {
                if (data.ContainsKey(STORAGE_ROOT_BACKGROUND))
                {
                    // ToString lets the color be stored as any object whose text is the hex form.
                    _Background = Color.FromArgb(int.Parse(data[STORAGE_ROOT_BACKGROUND].ToString().Replace("#", string.Empty), NumberStyles.HexNumber));
                }
                else
                {
                    _Background = Color.Transparent;
                }

                if (data.ContainsKey(STORAGE_ROOT_FOREGROUND))
                {
                    _Foreground = Color.FromArgb(int.Parse(data[STORAGE_ROOT_FOREGROUND].ToString().Replace("#", string.Empty), NumberStyles.HexNumber));
                }
                else
                {
                    _Foreground = Color.Black;
                }

                if (data.ContainsKey(STORAGE_ROOT_FONTSIZE))
                {
                    // The size must be a string, as ToJSON writes it quoted; any other type gives
                    // null, int.Parse throws, and the catch reports FormatException.
                    FontSize = int.Parse(data[STORAGE_ROOT_FONTSIZE] as string, NumberFormatInfo.InvariantInfo);
                }
                else
                {
                    FontSize = 12;
                }

                if (data.ContainsKey(STORAGE_ROOT_FONTWEIGHT))
                {
                    FontWeight = data[STORAGE_ROOT_FONTWEIGHT] as string;
                }
                else
                {
                    FontWeight = "normal";
                }

                if (data.ContainsKey(STORAGE_ROOT_FONTSTYLE))
                {
                    FontStyle = data[STORAGE_ROOT_FONTSTYLE] as string;
                }
                else
                {
                    FontStyle = "normal";
                }
            }
            catch (Exception ex)
            {
                throw new FormatException(Resources.DataHasErrors, ex);
            }
        }
        #endregion

        #region ISimpleTableCellStyle Members
        /// <summary>
        /// Exposes the color to interface callers as "#AARRGGBB" text. In the setter, null or empty
        /// resets to transparent. Other text must be hex, and an alpha-less "#FF0000" parses to
        /// 0x00FF0000, which is red with an alpha of 0.
        /// </summary>
        string ISimpleTableCellStyle.Background
        {
            get
            {
                var color = Background;
                return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        Background = Color.FromArgb(int.Parse(value.Replace("#", string.Empty), NumberStyles.HexNumber));
                    }
                    catch (Exception ex)
                    {
                        throw new FormatException(Resources.ColorHasIncorrectFormat, ex);
                    }
                }
                else
                {
                    Background = Color.Transparent;
                }
            }
        }

        int ISimpleTableCellStyle.FontSize
        {
            get { return FontSize; }
            set { FontSize = value; }
        }

        string ISimpleTableCellStyle.FontStyle
        {
            get { return FontStyle; }
            set { FontStyle = value; }
        }

        string ISimpleTableCellStyle.FontWeight
        {
            get { return FontWeight; }
            set { FontWeight = value; }
        }

        /// <summary>
        /// Works like the Background mapping, except that null or empty resets to black.
        /// </summary>
        string ISimpleTableCellStyle.Foreground
        {
            get
            {
                var color = Foreground;
                return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        Foreground = Color.FromArgb(int.Parse(value.Replace("#", string.Empty), NumberStyles.HexNumber));
                    }
                    catch (Exception ex)
                    {
                        throw new FormatException(Resources.ColorHasIncorrectFormat, ex);
                    }
                }
                else
                {
                    Foreground = Color.Black;
                }
            }
        }

        string ISimpleTableCellStyle.Name
        {
            get { return Name; }
        }

        ISimpleTable ISimpleTableCellStyle.Table
        {
            get { return _Table; }
        }
        #endregion
    }
}
