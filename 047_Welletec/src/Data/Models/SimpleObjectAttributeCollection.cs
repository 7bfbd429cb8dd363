using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Welletec.Collections;
using Welletec.Data.ComInterop;

namespace Welletec.Data.Models
{
    /// <summary>
    /// Представляет коллекцию атрибутов элемента конструкции (<see cref="SimpleObject"/>).
    /// <para/>
    /// Предназначен для использования из .NET.
    /// </summary>
    public class SimpleObjectAttributeCollection : ProtectedObservableCollection<SimpleObjectAttribute>, ISimpleObjectAttributeCollection
    {
        /// <summary>
        /// Имя корневого элемента в представлении коллекции атрибутов в виде XML.
        /// </summary>
        protected internal const string STORAGE_ROOT = "attributes";

        #region Constructors

        /// <summary>
        /// Создает новый экземпляр класса <see cref="SimpleObjectAttributeCollection"/>.
        /// </summary>
        /// <param name="coll"> Коллекция атрибутов. </param>
        /// <param name="owner"> Владелец коллекции атрибутов. </param>
        /// <exception cref="ArgumentException"/>
        public SimpleObjectAttributeCollection(IEnumerable<SimpleObjectAttribute> coll, SimpleObject owner)
            : this(owner)
        {
            // The this(owner) constructor has already run, so a null owner is reported ahead of a
            // null coll.
            if (coll == null)
            {
                throw new ArgumentNullException("coll");
            }

            foreach (var item in coll)
            {
                // Items are re-created under this collection's owner rather than shared, so the
                // source attributes keep their own owner and events. A name repeated in coll
                // throws InvalidOperationException.
                Add(item.Name, item.Value);
            }
        }

        internal SimpleObjectAttributeCollection(SimpleObject owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            Owner = owner;
        }

        internal SimpleObjectAttributeCollection(byte[] data, SimpleObject owner) : this(owner)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // An empty array adds nothing. ReadInt32 at end of stream throws, and Parse reports
            // that as FormatException.
            Parse(data);
        }

        internal SimpleObjectAttributeCollection(XElement xe, SimpleObject owner) :
            this(owner)
        {
            if (xe == null)
            {
                throw new ArgumentNullException("xe");
            }
            Parse(xe);
        }

        internal SimpleObjectAttributeCollection(ArrayList data, SimpleObject owner)
            : this(owner)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            Parse(data);
        }

        #endregion

        #region Public methods

        public SimpleObject Owner { get; internal set; }

        /// <summary>
        /// Возвращает атрибут элемента конструкции (<see cref="SimpleObject"/>) с указанным именем.
        /// Если атрибут с таким идентификатором не найден, генерируется ошибка <see cref="ArgumentOutOfRangeException"/>/
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"/>
        public SimpleObjectAttribute this[string name]
        {
            get
            {
                // Names match without regard to case, using invariant culture, so "Width" finds
                // "width".
                var attr = GetAttributeByName(name);
                if (attr != null)
                {
                    return attr;
                }

                throw new ArgumentOutOfRangeException("name");
            }
        }

        /// <summary>
        /// Добавляет в коллекцию атрибутов новый атрибут.
        /// </summary>
        /// <param name="name">
        /// Имя добавляемого атрибута.
        /// <b>Не может</b> быть NULL или пустой строкой.
        /// </param>
        /// <param name="value"> Значение добавляемого атрибута. </param>
        /// <returns> Добавляемый атрибут. </returns>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="InvalidOperationException"/>
        public SimpleObjectAttribute Add(string name, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            // Uniqueness is checked without regard to case, so "A" and "a" cannot both be present.
            if (GetAttributeByName(name) != null)
            {
                // Атрибут с таким именем уже есть в коллекции
                throw new InvalidOperationException();
            }

            // The name pattern is checked inside the attribute constructor, so an invalid name
            // throws ArgumentOutOfRangeException at this point, not earlier.
            var attr = new SimpleObjectAttribute(name, value, Owner);
            Add(attr);
            return attr;

        }

        /// <summary>
        /// Удаляет все атрибуты из коллекции.
        /// Свойство <see cref="Owner">Owner</see> у всех удаляемых атрибутов будет равно NULL.
        /// </summary>
        public new void Clear()
        {
            // Owners are cleared before base.Clear. Once the items are gone the loop would have
            // nothing to visit.
            foreach (var attr in this)
            {
                attr.Owner = null;
            }

            base.Clear();
        }

        /// <summary>
        /// Возвращает значение, показывающее, есть ли в коллекции атрибут с именем <paramref name="name"/> или нет.
        /// </summary>
        /// <param name="name">Проверяемое имя атрибута.</param>
        /// <returns><b>True</b>, если атрибут содержится в коллекции. <b>False</b> - в противном случае.</returns>
        public bool Contains(string name)
        {
            var attr = GetAttributeByName(name);
            return attr != null;
        }

        /// <summary>
        /// Возвращает индекс атрибута с именем <paramref name="name"/> в коллекции элементов, представленных в виде списка.
        /// Если атрибут не найден, возвращается <b>-1</b>.
        /// </summary>
        /// <param name="name">Имя проверяемого атрибута.</param>
        /// <returns>Индекс атрибута, если он найден; в противном случае, <b>-1</b>.</returns>
        public int IndexOf(string name)
        {
            var attr = GetAttributeByName(name);
            if (attr != null)
            {
                return IndexOf(attr);
            }

            return -1;
        }

        /// <summary>
        /// Удаляет атрибут <paramref name="attr"/> из коллекции атрибутов.
        /// </summary>
        /// <param name="attr">Удаляемый атрибут.</param>
        /// <returns><b>True</b>, если атрибут удален. <b>False</b> - в противном случае.</returns>
        public bool Remove(SimpleObjectAttribute attr)
        {
            if (attr == null)
            {
                return false;
            }
            // Если элемент не найден, возвращается <b>false</b>
            if (!Contains(attr))
            {
                return false;
            }
            var result = base.Remove(attr);

            // После удаления атрибута свойство <see cref="SimpleObjectAttribute.Owner">Owner</see> у удаляемого атрибута устанавливается в NULL.
            if (result)
            {
                attr.Owner = null;
            }

            return result;
        }

        /// <summary>
        /// Удаляет атрибут с именем <paramref name="name"/> из коллекции атрибутов.
        /// </summary>
        /// <param name="name">Имя удаляемого атрибута.</param>
        /// <returns><b>True</b>, если атрибут удален. <b>False</b> - в противном случае.</returns>
        /// <exception cref="ArgumentNullException"/>
        public bool Remove(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            var attr = GetAttributeByName(name);
            // The name is matched without regard to case, and the found instance is removed by
            // reference, which also clears its Owner.
            return attr != null && Remove(attr);
        }

        #endregion

        #region Serialization/Deserialization

        /// <summary>
        /// Представляет коллекцию атрибутов в виде массива байт.
        /// </summary>
        protected internal byte[] ToByteArray()
        {
            // The format is a sequence of [Int32 length][attribute bytes] blocks with no count or
            // terminator. An empty collection yields an empty array.
            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    foreach (var sAttr in this)
                    {
                        var data = sAttr.ToBinary();
                        bw.Write(data.Length);
                        bw.Write(data);
                    }
                }

                // ToArray still works after the writer, and so the stream, has been disposed.
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Представляет коллекцию атрибутов в виде строки JSON.
        /// </summary>
        protected internal string ToJSON()
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendFormat("\"{0}\":[{1}", STORAGE_ROOT, Environment.NewLine);
            foreach (var item in this)
            {
                // IndexOf is a linear search, so writing n items costs O(n²). The comma goes on
                // every item except the last.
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

        /// <summary>
        /// Представляет коллекцию атрибутов в виде XML.
        /// </summary>
        protected internal XElement ToXElement()
        {
            var xe = new XElement(STORAGE_ROOT);
            foreach (var attr in this)
            {
                xe.Add(attr.ToXElement());
            }

            return xe;
        }

        /// <summary>
        /// Строит коллекцию атрибутов по данным в бинарном виде.
        /// </summary>
        protected void Parse(byte[] data)
        {
            using (var ms = new MemoryStream(data))
            {
                using (var br = new BinaryReader(ms))
                {
                    try
                    {
                        long size = 0;
                        // The loop ends when the bytes consumed reach data.Length, or when a zero
                        // length is read. For example, 10 data bytes holding [4][4 bytes][... ]
                        // stop after size reaches 8, plus any further blocks.
                        long length = br.ReadInt32();
                        while (length != 0)
                        {
                            // A negative or oversized length makes ReadBytes throw, or return too
                            // few bytes, and that is rethrown as FormatException.
                            var attr = new SimpleObjectAttribute(br.ReadBytes((int)length), Owner);
                            // Add by instance goes straight to the base collection, so duplicate
                            // names are not checked while loading binary data.
                            Add(attr);
                            size += 4;
                            size += length;
                            if (size < data.Length)
                            {
                                length = br.ReadInt32();
                            }
                            else
                            {
                                length = 0;
                            }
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
        /// Строит коллекцию атрибутов по данным из XML-элемента.
        /// </summary>
        protected void Parse(XElement xe)
        {
            if (xe.Name != STORAGE_ROOT)
            {
                throw new FormatException(Resources.Object_DataIsNotAttributesCollectionRepresentation);
            }

            // Only direct child elements named "attribute" are read. Other children are ignored.
            var attrs = xe.Elements(SimpleObjectAttribute.STORAGE_ROOT).ToList();
            if (!attrs.Any())
            {
                return;
            }
            foreach (var item in attrs)
            {
                Add(new SimpleObjectAttribute(item, Owner));
            }
        }

        /// <summary>
        /// Строит коллекцию атрибутов по данным из списка атрибутов.
        /// </summary>
        /// <param name="data"> Список атрибутов. </param>
        protected void Parse(ArrayList data)
        {
            foreach (var attr in data)
            {
                // Each entry must be a Dictionary<string, object>. Any other type throws
                // InvalidCastException, which is not wrapped as FormatException.
                Add(new SimpleObjectAttribute((Dictionary<string, object>)attr, Owner));
            }
        }

        #endregion

        #region Private methods

        private SimpleObjectAttribute GetAttributeByName(string name)
        {
            // Name comparison ignores case under invariant culture, and the first match wins.
            return this.FirstOrDefault(a =>
                a.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        #endregion

        #region ISimpleObjectAttributeCollection Support

        int ISimpleObjectAttributeCollection.Count
        {
            get { return Count; }
        }

        ISimpleObjectAttribute ISimpleObjectAttributeCollection.this[int index]
        {
            get { return this[index]; }
        }

        ISimpleObjectAttribute ISimpleObjectAttributeCollection.this[string name]
        {
            get { return this[name]; }
        }

        ISimpleObjectAttribute ISimpleObjectAttributeCollection.Add(string name, string value)
        {
            return Add(name, value);
        }

        void ISimpleObjectAttributeCollection.Clear()
        {
            Clear();
        }

        bool ISimpleObjectAttributeCollection.Contains(string name)
        {
            return Contains(name);
        }

        bool ISimpleObjectAttributeCollection.Contains(ISimpleObjectAttribute attr)
        {
            // The owner must match as well as the name, so an attribute with the same name from
            // another object is reported as not contained.
            return attr.Owner == Owner && GetAttributeByName(attr.Name) != null;
        }

        bool ISimpleObjectAttributeCollection.Remove(string name)
        {
            return Remove(name);
        }

        #endregion
    }
}
