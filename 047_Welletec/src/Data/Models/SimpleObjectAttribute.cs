/*
 * Holds one name-value attribute of a SimpleObject, built from plain arguments, a binary blob, an
 * XML element, a dictionary or a copy of another attribute, and written back as binary, XML or
 * JSON text. Every constructor sets Owner first. Each path except the copy constructor then checks
 * that the name is non-empty and matches the word-and-space pattern, so a bad name stops
 * construction with an exception. The Value setter raises ValueChanged only when the new string
 * differs from the old one, and it stores null as an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Welletec.Data.ComInterop;
using Welletec.Native;

namespace Welletec.Data.Models
{
    /// <summary>
    /// Представляет атрибуты объекта конструкции (<see cref="SimpleObject"/>).
    /// Атрибут состоит из пары имя - значение атрибута.
    /// <para/>
    /// Предназначен для использования из .NET.
    /// </summary>
    public class SimpleObjectAttribute : ISimpleObjectAttribute
    {
        /// <summary>
        /// Имя корневого элемента в представлении атрибута в виде XML.
        /// </summary>
        protected internal const string STORAGE_ROOT = "attribute";
        /// <summary>
        /// Имя вложенного элемента в представлении атрибута в виде XML.
        /// Содержит имя атрибута.
        /// </summary>
        protected internal const string STORAGE_ROOT_NAME = "name";
        /// <summary>
        /// Имя вложенного элемента в представлении атрибута в виде XML.
        /// Содержит значение атрибута.
        /// </summary>
        protected internal const string STORAGE_ROOT_VALUE = "value";

        /// <summary>
        /// A name must be one or more letters, digits, underscores or spaces: "Well depth" passes,
        /// while "depth-1" fails on the hyphen.
        /// </summary>
        private static readonly Regex _NamePattern = new Regex(@"^[\w ]+$", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);
        private string _Name;
        /// <summary>
        /// Can hold null when the plain or copy constructor receives a null value, so every
        /// serializer swaps null for an empty string.
        /// </summary>
        private string _Value;

        #region Constructors

        internal SimpleObjectAttribute(string name, string value, SimpleObject owner)
        {
            if (string.IsNullOrEmpty(name))
            {
                // An empty name is also reported as ArgumentNullException, with "name" as the
                // parameter name.
                throw new ArgumentNullException(STORAGE_ROOT_NAME);
            }
            if (!_NamePattern.IsMatch(name))
            {
                throw new ArgumentOutOfRangeException(STORAGE_ROOT_NAME);
            }
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            _Name = name;
            // Unlike the Value setter, this stores a null value as it is.
            _Value = value;
            Owner = owner;
        }

        internal SimpleObjectAttribute(byte[] data, SimpleObject owner)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data");
            }
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            // Owner is set before Parse, so a parse failure leaves an object that is never handed
            // out, because the constructor throws.
            Owner = owner;

            Parse(data);
        }

        internal SimpleObjectAttribute(XElement xe, SimpleObject owner)
        {
            if (xe == null)
            {
                throw new ArgumentNullException("xe");
            }
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            Owner = owner;

            Parse(xe);
        }

        internal SimpleObjectAttribute(Dictionary<string, object> data, SimpleObject owner)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            Owner = owner;

            Parse(data);
        }

        internal SimpleObjectAttribute(SimpleObjectAttribute attr, SimpleObject owner)
        {
            if (attr == null)
            {
                throw new ArgumentNullException("attr");
            }
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            Owner = owner;
            // Copies without checking the name again, since the source attribute already passed
            // validation when it was built.
            _Name = attr.Name;
            _Value = attr.Value;
        }

        #endregion

        #region Events

        /// <summary>
        /// Происходит при изменении значения атрибута.
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Возвращает имя атрибута объекта конструкции (<see cref="SimpleObject"/>).
        /// </summary>
        public string Name
        {
            get { return _Name; }
        }

        /// <summary>
        /// Возвращает элемент конструкции (<see cref="SimpleObject"/>), которому принадлежит атрибут.
        /// </summary>
        public SimpleObject Owner { get; internal set; }

        /// <summary>
        /// Возвращает / задает значение атрибута элемента конструкции ( <see cref="SimpleObject"/>).
        /// Значение задается и возвращается в строковом представлении.
        /// Конвертация типов для значения атрибута не осуществляется.
        /// <remarks>
        /// При установке имеется проверка, нужно ли генерировать событие ValueChanged (в случае, если 
        /// прежнее значение отличается от нового). Данная проверка основывается на операторе Equals. 
        /// </remarks>
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set
            {
                // Ordinary string equality, so setting the same text does nothing and no event
                // fires.
                if (_Value == value)
                {
                    return;
                }

                var oldValue = _Value;
                // After any assignment through this setter, Value is never null.
                _Value = value ?? string.Empty;
                // The old value goes to overrides; the base handler does not use it.
                OnValueChangedEvent(oldValue);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Возвращает представление атрибута конструкции (<see cref="SimpleObject"/>) в формате <paramref name="format"/>.
        /// </summary>
        /// <param name="format"> Формат представления атрибута. </param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public object Serialize(SerializationFormat format)
        {
            switch (format)
            {
                case SerializationFormat.Binary:
                    // Returns a byte[], while the Xml and JSON branches return strings.
                    return ToBinary();
                case SerializationFormat.Xml:
                    return ToXElement().ToString();
                case SerializationFormat.JSON:
                    return ToJSON();
                default:
                    throw new ArgumentOutOfRangeException("format");
            }
        }

        internal byte[] ToBinary()
        {
            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    // Write(string) puts a length prefix before the UTF-8 bytes, and Parse(byte[])
                    // reads the strings back in this order; name "a" with an empty value gives the
                    // bytes 01 61 00.
                    bw.Write(_Name);
                    bw.Write(_Value ?? string.Empty);

                    return ms.ToArray();
                }
            }
        }

        internal string ToJSON()
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendLine("{");
            // The name is not escaped; the name pattern admits no quotes or backslashes.
            sb.AppendFormat("\"{0}\":\"{1}\",{2}", STORAGE_ROOT_NAME, _Name, Environment.NewLine);
            // Only double quotes in the value are escaped.
            sb.AppendFormat("\"{0}\":\"{1}\",{2}", STORAGE_ROOT_VALUE, _Value != null ? _Value.Replace("\"", "\\\"") : string.Empty, Environment.NewLine);
            sb.Append("}");

            return sb.ToString();
        }

        internal XElement ToXElement()
        {
            var xe = new XElement(STORAGE_ROOT);
            // The name goes into an XML attribute and the value into the element text, which is
            // the layout Parse(XElement) expects.
            xe.Add(new XAttribute(STORAGE_ROOT_NAME, _Name));
            xe.Value = string.IsNullOrEmpty(Value) ? string.Empty : _Value;

            return xe;
        }

        protected virtual void OnValueChangedEvent(string oldValue)
        {
            // Checks for null because the event has no subscribers until someone attaches one.
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Private methods

        private void Parse(byte[] data)
        {
            using (var ms = new MemoryStream(data))
            {
                using (var br = new BinaryReader(ms))
                {
                    try
                    {
                        // Reads in the same order that ToBinary writes; any bytes after the second
                        // string are ignored.
                        _Name = br.ReadString();
                        _Value = br.ReadString();
                    }
                    catch (Exception ex)
                    {
                        // A truncated or malformed stream makes ReadString fail, and that failure
                        // is rethrown as FormatException so callers handle one exception type.
                        throw new FormatException(Resources.DataHasErrors, ex);
                    }
                }
            }

            // The name is validated only after reading, so a well-formed blob with an empty or
            // invalid name is rejected here.
            if (string.IsNullOrEmpty(_Name))
            {
                throw new FormatException(Resources.Object_AttributeNameEmpty);
            }

            if (!_NamePattern.IsMatch(_Name))
            {
                throw new FormatException(Resources.Object_AttributeNameContainsInvalidCharacters);
            }
        }

        private void Parse(XElement xe)
        {
            // The element must be named "attribute", otherwise the data is treated as something
            // other than an attribute.
            if (xe.Name != STORAGE_ROOT)
            {
                throw new FormatException(Resources.Object_DataIsNotAttributeRepresentation);
            }

            // The name comes from the XML attribute "name"; if it is missing, _Name stays null and
            // the empty-name check below throws.
            var name = xe.Attribute(STORAGE_ROOT_NAME);
            if (name != null)
            {
                _Name = name.Value;
            }

            if (string.IsNullOrEmpty(_Name))
            {
                throw new FormatException(Resources.Object_AttributeNameEmpty);
            }

            if (!_NamePattern.IsMatch(_Name))
            {
                throw new FormatException(Resources.Object_AttributeNameContainsInvalidCharacters);
            }

            // The element's Value joins all of its descendant text, and a missing value gives an
            // empty string.
            _Value = xe.Value;
        }

        private void Parse(IReadOnlyDictionary<string, object> data)
        {
            if (data.ContainsKey(STORAGE_ROOT_NAME))
            {
                // A non-string name becomes null through "as" and is then rejected as empty.
                _Name = data[STORAGE_ROOT_NAME] as string;
            }

            if (string.IsNullOrEmpty(_Name))
            {
                throw new FormatException(Resources.Object_AttributeNameEmpty);
            }

            if (!_NamePattern.IsMatch(_Name))
            {
                throw new FormatException(Resources.Object_AttributeNameContainsInvalidCharacters);
            }

            if (data.ContainsKey(STORAGE_ROOT_VALUE))
            {
                // A non-string value becomes null, and a missing key gives an empty string.
                _Value = data[STORAGE_ROOT_VALUE] as string;
            }
            else
            {
                _Value = string.Empty;
            }
        }


        #endregion

        #region ISimpleObjectAttribute Support

        /// <summary>
        /// The explicit interface members forward to the public ones, so interface callers get the
        /// same behavior.
        /// </summary>
        string ISimpleObjectAttribute.Name
        {
            get { return Name; }
        }

        ISimpleObject ISimpleObjectAttribute.Owner
        {
            get { return Owner; }
        }

        string ISimpleObjectAttribute.Value
        {
            get { return Value; }
            // Setting the value through the interface goes through the public setter, so
            // ValueChanged is raised in the same way.
            set { Value = value; }
        }

        #endregion
    }
}
