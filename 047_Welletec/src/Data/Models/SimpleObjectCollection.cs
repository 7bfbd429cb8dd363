using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Welletec.Collections;
using Welletec.Data.ComInterop;

namespace Welletec.Data.Models
{
    /// <summary>
    /// Представляет коллекцию элементов конструкции (<see cref="SimpleObject"/>).
    /// </summary>
    [System.Runtime.InteropServices.Guid("9E0C8585-C3C7-4E5F-BD95-A0B83E7A5F79")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComDefaultInterface(typeof(ISimpleObjectCollection))]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class SimpleObjectCollection : ProtectedObservableCollection<SimpleObject>, ISimpleObjectCollection
    {
        /// <summary>
        /// Имя корневого элемента в представлении коллекции элементов конструкции в виде XML.
        /// </summary>
        protected internal const string STORAGE_ROOT = "objects";

        #region Constructors

        /// <summary>
        /// Создает новый экземпляр класса <see cref="SimpleObjectCollection"/>.
        /// </summary>
        public SimpleObjectCollection()
        {
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="SimpleObjectCollection"/>.
        /// </summary>
        /// <param name="owner"> Владелец коллекции элементов конструкции. </param>
        internal SimpleObjectCollection(SimpleObject owner)
            : this()
        {
            Owner = owner ?? throw new ArgumentNullException("owner");
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="SimpleObjectCollection"/>.
        /// </summary>
        /// <param name="data">Данные, представленные в одном из поддерживаемых форматов.</param>
        /// <param name="owner"> Владелец коллекции элементов конструкции. </param>
        internal SimpleObjectCollection(object data, SimpleObject owner = null) :
            this()
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Owner is set before Deserialize, because the parse methods use it to choose which
            // SimpleObject constructor to call.
            Owner = owner;
            Deserialize(data);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Возвращает владельца коллекции элементов конструкции (<see cref="SimpleObject"/>).
        /// </summary>
        public SimpleObject Owner { get; }

        /// <summary>
        /// Возвращает элемент конструкции с указанным идентификатором.
        /// </summary>
        /// <param name="id"> Идентификатор искомого элемента. </param>
        /// <returns> Элемент конструкции с указанным идентификатором. </returns>
        public SimpleObject this[string id]
        {
            get
            {
                var obj = GetObjectById(id);
                if (obj != null)
                {
                    return obj;
                }

                throw new ArgumentOutOfRangeException("id");
            }
        }

        /// <summary>
        /// Добавляет в коллекцию элементов конструкции (<paramref name="item"/>).
        /// </summary>
        /// <param name="item"> Элемент конструкции, который нужно добавить в коллекцию. </param>
        /// <remarks>
        /// При вставлении элемента его владелец ( <see cref="SimpleObject.OwnerCollection"/>) будет установлено на <b>this</b>.
        ///
        /// Нельзя добавить в коллекцию два элемента с одинаковым идентификатором. Если такой элемент уже есть в коллекции, операция не будет выполнена.
        /// </remarks>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="InvalidOperationException"/>
        public new void Add(SimpleObject item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // Adding an instance already present does nothing. A different instance with the same
            // Id, ignoring case, throws.
            if (Contains(item))
            {
                return;
            }
            if (GetObjectById(item.Id) != null)
            {
                throw new InvalidOperationException();
            }

            // Если элемент уже существует в другой коллекции, его нужно удалить из нее.
            if (item.OwnerCollection != this)
            {
                // The element is first removed from its previous collection, which sets its
                // OwnerCollection to null. It is then pointed at this collection, so it never
                // belongs to two collections at once.
                item.OwnerCollection?.Remove(item);

                item.OwnerCollection = this;
            }

            base.Add(item);
        }

        /// <summary>
        /// Удаляет все элементы из коллекции.
        /// Свойство <see cref="SimpleObject.OwnerCollection">OwnerCollection</see> у всех удаляемых элементов будет равно NULL.
        /// </summary>
        public new void Clear()
        {
            foreach (var item in this)
            {
                item.OwnerCollection = null;
            }

            base.Clear();
        }

        /// <summary>
        /// Возвращает значение, показывающее, содержится ли в коллекции элемент конструкции (<see cref="SimpleObject"/>) с указанным значиением у свойства Id.
        /// </summary>
        /// <param name="id"> Значение проверяемого свойства Id. </param>
        /// <returns> True, если элемент с указанным идентификатором содержится в коллекции. False - в противном случае. </returns>
        public bool Contains(string id)
        {
            return GetObjectById(id) != null;
        }

        /// <summary>
        /// Десериализует коллекцию элементов конструкции (<see cref="SimpleObject"/>).
        /// </summary>
        /// <param name="data"> Представление данных для десериализации. </param>
        public void Deserialize(object data)
        {
            // Existing items are released and cleared before loading, so data that fails to parse
            // leaves the collection empty or partly filled.
            Clear();

            var str = data as string;
            if (str != null)
            {
                // Text is told apart by its first non-space character: "<" means XML, "{" means
                // JSON.
                if (str.TrimStart().StartsWith("<"))
                {
                    Parse(str, SerializationFormat.Xml);
                    return;
                }
                if (str.TrimStart().StartsWith("{"))
                {
                    Parse(str, SerializationFormat.JSON);
                    return;
                }

                throw new FormatException(Resources.Object_DataIsNotObjectRepresentation);
            }

            var bytes = data as byte[];
            if (bytes != null)
            {
                if (bytes.Length == 0)
                {
                    throw new ArgumentNullException("data");
                }

                Parse(bytes);
                return;
            }

            var xe = data as XElement;
            if (xe != null)
            {
                Parse(xe);
                return;
            }

            var lst = data as ArrayList;
            if (lst != null)
            {
                Parse(lst);
                return;
            }

            var soc = data as SimpleObjectCollection;
            if (soc != null)
            {
                foreach (var so in soc)
                {
                    // Elements are copied, never moved. The overload that takes this collection is
                    // used only when there is an owner, so copies of top-level elements do not
                    // receive a parent.
                    Add(Owner != null ? new SimpleObject(so, this) : new SimpleObject(so));
                }

                return;
            }

            throw new FormatException(Resources.Object_DataIsNotObjectRepresentation);
        }

        /// <summary>
        /// Возвращает все элементы конструкции из коллекции, которые имеют имя класса, соответствующее значениям из <paramref name="names"/>.
        /// </summary>
        /// <param name="names"> Имена классов, которые могут иметь искомые элементы. </param>
        /// <returns> Все элементы, которые имеют имя класса, соответствующее значениям из <paramref name="names"/>. </returns>
        /// <exception cref="ArgumentNullException"/>
        public IEnumerable<SimpleObject> Find(params string[] names)
        {
            // Class names match without regard to case through ToLower, which uses the current
            // culture. A null names array or a null entry throws.
            var classNames = new List<string>(names.Select(item => item.ToLower()));
            return this.Where(t => classNames.Contains(t.Class.ToLower())).ToList();
        }

        /// <summary>
        /// Возвращает индекс элемента с указанным идентификатором <paramref name="id"/> в коллекции элементов конструкции (<see cref="SimpleObject"/>),
        /// представленных в виде списка.
        /// Если элемент не найден, возвращается <b>-1</b>.
        /// </summary>
        /// <param name="id"> Идентификатор проверяемого элемента. </param>
        /// <returns> Индекс элемента, если он найден; в противном случае, <b>-1</b>. </returns>
        public int IndexOf(string id)
        {
            var obj = GetObjectById(id);
            if (obj != null)
            {
                return IndexOf(obj);
            }

            return -1;
        }

        /// <summary>
        /// Вставляет элемент конструкции (<paramref name="item"/>) в коллекцию элементов по указанному индексу (<paramref name="index"/>).
        /// Если индекс меньше нуля, элемент вставляется в начало коллекции; если индекс не меньше последнего, используется позиция вставки по умолчанию (конец коллекции).
        /// </summary>
        /// <param name="index"> Индекс, по которому следует вставить элемент конструкции, <paramref name="item"/>. </param>
        /// <param name="item"> Элемент конструкции, который необходимо вставить. </param>
        /// <exception cref="ArgumentNullException"/>
        /// <remarks>
        /// При вставлении элемента его владелец ( <see cref="SimpleObject.OwnerCollection"/>) будет установлено на <b>this</b>.
        ///
        /// Если элемент <paramref name="item"/> есть в коллекции, перед вставкой он будет удален, т.е. его позиция изменится на <paramref name="index"/>.
        /// </remarks>
        public new void Insert(int index, SimpleObject item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // A lone element already in the collection has nowhere to move.
            if (Contains(item) && Count == 1)
            {
                return;
            }

            // Поскольку Insert() может быть вызван напрямую, то нужно проверить 
            // действительность index. Если index меньше нуля, вставляем в начало,
            // если слишком велик - в конец коллекции.
            var actIndex = Count;
            // actIndex ends up as follows: a negative index gives 0; an index at most Count-2 is
            // used as given; anything larger gives Count. With Count 3, index 2 becomes 3, which
            // is the end.
            if (index < 0)
            {
                actIndex = 0;
            }
            else if (index < Count - 1)
            {
                actIndex = index;
            }

            // For an element already present, Insert becomes Move. Move needs a target up to
            // Count-1, so the target is limited to the last position.
            if (Contains(item))
            {
                // Если элемент есть в коллекции, то вместо вставки производим перемещение.
                Move(IndexOf(item), Math.Min(actIndex, Count - 1));
                return;
            }
            // As in Add, a duplicate Id throws and the element is removed from its previous
            // collection first.
            if (GetObjectById(item.Id) != null)
            {
                throw new InvalidOperationException();
            }
            if (item.OwnerCollection != this)
            {
                item.OwnerCollection?.Remove(item);

                item.OwnerCollection = this;
            }

            base.Insert(actIndex, item);
        }

        /// <summary>
        /// Удаляет элемент <paramref name="item"/> из коллекции элементов.
        /// </summary>
        /// <param name="item">Удаляемый элемент</param>
        /// <returns><b>True</b>, если элемент удален. <b>False</b> - в противном случае.</returns>
        public bool Remove(SimpleObject item)
        {
            // Membership here is by reference, so null or an outside instance returns false.
            if (!Contains(item))
            {
                return false;
            }

            var result = false;
            if (item != null)
            {
                result = base.Remove(item);

                // После удаления элемента свойство <see cref="SimpleObject.OwnerCollection">OwnerCollection</see> у удаляемого элемента устанавливается в NULL.
                if (result)
                {
                    item.OwnerCollection = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Удаляет элемент конструкции с указанным идентификатором <paramref name="id"/> из коллекции элементов.
        /// </summary>
        /// <param name="id"> Идентификатор удаляемого элемента конструкции. </param>
        /// <returns><b>True</b>, если элемент удален. <b>False</b> - в противном случае.</returns>
        public bool Remove(string id)
        {
            var result = false;
            // The Id is matched without regard to case. The Remove call clears OwnerCollection
            // already, so the later assignment only repeats it.
            var item = GetObjectById(id);
            if (item != null)
            {
                result = Remove(item);

                // После удаления элемента свойство <see cref="SimpleObject.OwnerCollection">OwnerCollection</see> у удаляемого элемента устанавливается в NULL.
                if (result)
                {
                    item.OwnerCollection = null;
                }
            }

            return result;
        }
        #endregion

        #region Serialization/Deserialization
        /// <summary>
        /// Возвращает представление коллекции элементов конструкции в формате <paramref name="format"/>.
        /// </summary>
        /// <param name="format"> Формат представления коллекции элементов. </param>
        /// <returns> Представление коллекции элементов конструкции. </returns>
        /// <exception cref="NotImplementedException"/>
        public object Serialize(SerializationFormat format)
        {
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
        /// <summary>
        /// Представляет коллекцию элементов конструкции в виде массива байт.
        /// </summary>
        protected internal byte[] ToByteArray()
        {
            // An empty collection returns an empty array. Deserialize rejects an empty array, so
            // an empty binary collection cannot be read back through that path.
            if (Count == 0)
            {
                return new byte[0];
            }

            using (var ms = new System.IO.MemoryStream())
            {
                using (var bw = new System.IO.BinaryWriter(ms))
                {
                    // Each block is [Int32 length][element bytes], the same layout as the
                    // attribute collection.
                    foreach (var data in this.Select(item => item.ToByteArray()))
                    {
                        bw.Write(data.Length);
                        bw.Write(data);
                    }
                }

                return ms.ToArray();
            }
        }

        /// <summary>
        /// Представляет коллекцию элементов конструкции в виде строки JSON.
        /// </summary>
        protected internal string ToJSON()
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendFormat("\"{0}\":[{1}", STORAGE_ROOT, Environment.NewLine);
            foreach (var item in this)
            {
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
        /// Представляет коллекцию элементов конструкции в виде XML.
        /// </summary>
        protected internal XElement ToXElement()
        {
            var xe = new XElement(STORAGE_ROOT);
            foreach (var so in this)
            {
                xe.Add(so.ToXElement());
            }

            return xe;
        }

        /// <summary>
        /// Строит коллекцию элементов конструкции по данным в двоичном формате.
        /// </summary>
        protected void Parse(byte[] data)
        {
            using (var ms = new System.IO.MemoryStream(data))
            {
                using (var br = new System.IO.BinaryReader(ms))
                {
                    try
                    {
                        long size = 0;
                        long length = br.ReadInt32();
                        while (length != 0)
                        {
                            // Owner decides the constructor overload, just as in every other parse
                            // path.
                            var so = Owner != null ? new SimpleObject(br.ReadBytes((int)length), this) : new SimpleObject(br.ReadBytes((int)length));
                            Add(so);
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
        /// Строит коллекцию элементов конструкции по данным в формате XML или JSON.
        /// </summary>
        protected void Parse(string data, SerializationFormat format)
        {
            switch (format)
            {
                case SerializationFormat.Xml:
                    {
                        XDocument xdoc;
                        try
                        {
                            xdoc = XDocument.Parse(data);
                        }
                        catch (Exception ex)
                        {
                            throw new FormatException(Resources.DataHasErrors, ex);
                        }
                        Parse(xdoc.Root);
                    }
                    break;
                case SerializationFormat.JSON:
                    {
                        var l = JsonParser.Decode(data);
                        // A JSON object root holds the list under the collection's root name.
                        var d = l as IDictionary;
                        if (d != null)
                        {
                            l = d[STORAGE_ROOT];
                        }
                        Parse((ArrayList)l);
                    }
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Строит коллекцию элементов конструкции по данным из XML-элемента.
        /// </summary>
        protected void Parse(XElement xe)
        {
            if (xe.Name != STORAGE_ROOT)
            {
                throw new FormatException(Resources.Object_DataIsNotObjectsCollectionRepresentation);
            }

            // Only direct child elements named "object" are read.
            foreach (var item in xe.Elements("object"))
            {
                Add(Owner != null ? new SimpleObject(item, this) : new SimpleObject(item));
            }
        }

        /// <summary>
        /// Строит коллекцию элементов конструкции по данным из списка элементов.
        /// </summary>
        protected void Parse(ArrayList data)
        {
            foreach (var obj in data)
            {
                Add(Owner != null ? new SimpleObject(obj, this) : new SimpleObject(obj));
            }
        }
        #endregion

        private SimpleObject GetObjectById(string id)
        {
            // SingleOrDefault throws if two Ids already match without regard to case, as Insert
            // can allow. Every lookup by Id then fails.
            return this.SingleOrDefault(a => 
                a.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
        }

        #region ISimpleObjectCollection Support

        int ISimpleObjectCollection.Count
        {
            get { return Count; }
        }

        ISimpleObject ISimpleObjectCollection.this[int index]
        {
            get
            {
                return this[index];
            }
        }

        ISimpleObject ISimpleObjectCollection.this[string id]
        {
            get { return this[id]; }
        }

        ISimpleObject ISimpleObjectCollection.Add(string id, string className)
        {
            // Adding a new element whose Id already exists throws InvalidOperationException from
            // Add.
            var obj = Owner != null ? new SimpleObject(id, className, this) : new SimpleObject(id, className);
            Add(obj);

            return obj;
        }

        ISimpleObject ISimpleObjectCollection.Add(ISimpleObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            var newObj = Owner != null ? new SimpleObject(obj, this) : new SimpleObject(obj);
            Add(newObj);

            return newObj;
        }

        void ISimpleObjectCollection.Clear()
        {
            Clear();
        }

        bool ISimpleObjectCollection.Contains(string id)
        {
            return Contains(id);
        }

        bool ISimpleObjectCollection.Contains(ISimpleObject obj)
        {
            // Contained means the same owner and an Id present, ignoring case. It does not mean
            // the same instance.
            return obj.Owner == Owner && Contains(obj.Id);

        }
        void ISimpleObjectCollection.Deserialize(object data)
        {
            Deserialize(data);
        }

        ISimpleObject[] ISimpleObjectCollection.Find(string filter)
        {
            // Names are split on commas only and not trimmed, so in "a, b" the second name is "
            // b", which matches no class.
            var names = filter.Split(',');
            return Find(names).Cast<ISimpleObject>().ToArray();
        }

        ISimpleObject ISimpleObjectCollection.Insert(int index, string id, string className)
        {
            SimpleObject item;
            // An existing element with this Id is moved, and className is ignored.
            if (Contains(id))
            {
                item = this[id];
            }
            else
            {
                item = Owner != null ? new SimpleObject(id, className, this) : new SimpleObject(id, className);
            }
            Insert(index, item);

            return item;
        }

        ISimpleObject ISimpleObjectCollection.Insert(int index, ISimpleObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            SimpleObject item;
            // An existing element with the same Id is moved, and the passed object's data is not
            // copied into it.
            if (Contains(obj.Id))
            {
                item = this[obj.Id];
            }
            else
            {
                item = Owner != null ? new SimpleObject(obj, this) : new SimpleObject(obj);
            }
            Insert(index, item);

            return item;
        }

        bool ISimpleObjectCollection.Remove(ISimpleObject obj)
        {
            // An unknown Id throws ArgumentOutOfRangeException from the indexer instead of
            // returning false.
            return Remove(this[obj.Id]);
        }

        bool ISimpleObjectCollection.Remove(string id)
        {
            return Remove(this[id]);
        }

        object ISimpleObjectCollection.Serialize(SerializationFormat format)
        {
            return Serialize(format);
        }

        #endregion
    }
}
