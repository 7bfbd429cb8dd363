using System.Collections;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Welletec.Data.ComInterop;

namespace Welletec.Data.Models;

/// <summary>Класс <c>SimpleObject</c> предназначен для работы с данными хранилища объектов.</summary>
/// <remarks>
///		<para><c>SimpleObject</c> предназначен для работы с данными хранилища объектов.</para>
///		<para><c>SimpleObject</c> позволяет контролировать идентификатор объекта(GUID), имя класса и проверят корректность используемых в них значений.</para>
/// </remarks>
[ClassInterface(ClassInterfaceType.None)]
[ComDefaultInterface(typeof(ISimpleObject))]
[ComVisible(true)]
[Guid("C59D9DF4-F305-4E77-9353-98611E0881B2")]
public class SimpleObject : ISimpleObject
{
	/// <summary>Служебная константа.</summary>
	internal protected const string STORAGE_ROOT = "object";

	/// <summary>Служебная константа.</summary>
	internal protected const string STORAGE_ROOT_CLASS = "class";

	/// <summary>Служебная константа.</summary>
	internal protected const string STORAGE_ROOT_ID = "id";

	/// <summary>
	/// Class names allow only Latin letters, digits, underscore and dot.
	/// </summary>
	private static readonly Regex _ClassPattern =
		new("^[a-zA-Z0-9_\\.]+$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

	/// <summary>
	/// Id pattern matches any text without restriction; with Singleline even newlines pass, so only
	/// null and empty ids are filtered elsewhere.
	/// </summary>
	private static readonly Regex _IdPattern =
		new("^.*$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

	/// <summary>Инициализирует новый пустой экземпляр класса <see cref="SimpleObject"/>.</summary>
	public SimpleObject()
	{
		// Without an id a new GUID in "N" form is used: 32 hex digits and no dashes.
		Id = Guid.NewGuid().ToString("N");
		Class = "Unknown";
		Attributes = new SimpleObjectAttributeCollection(this);
		Attributes.CollectionChanged += OnAttributeCollectionChanged;
		Objects = new SimpleObjectCollection(this);
		Objects.CollectionChanged += OnObjectCollectionChanged;
		OwnerCollection = null;
	}

	/// <summary>Инициализирует новый экземпляр класса <see cref="SimpleObject"/> указанным идентификатором и именем класса.</summary>
	/// <param name="id">Id объекта.</param>
	/// <param name="className">Имя класса объекта.</param>
	/// <exception cref="ArgumentOutOfRangeException">id или className содержат неверные символы.</exception>
	/// <exception cref="ArgumentNullException">className имеет пустое значение.</exception>
	public SimpleObject(string id, string className)
	{
		if (string.IsNullOrEmpty(className))
		{
			throw new ArgumentNullException(nameof(className));
		}

		// A null or empty id is not an error; a new GUID is generated instead.
		if (!string.IsNullOrEmpty(id))
		{
			if (!_IdPattern.IsMatch(id))
				throw new ArgumentOutOfRangeException(STORAGE_ROOT_ID);

			Id = id;
		}
		else
		{
			Id = Guid.NewGuid().ToString("N");
		}

		if (!_ClassPattern.IsMatch(className))
			throw new ArgumentOutOfRangeException(nameof(className));

		Class = className;
		Attributes = new SimpleObjectAttributeCollection(this);
		Attributes.CollectionChanged += OnAttributeCollectionChanged;
		Objects = new SimpleObjectCollection(this);
		Objects.CollectionChanged += OnObjectCollectionChanged;
		OwnerCollection = null;
	}

	/// <summary>Инициализирует новый экземпляр класса <see cref="SimpleObject"/> указанными данными объекта.</summary>
	/// <remarks>Экземпляр является частью структуры данных доставленной с Welletec SOS.</remarks>
	/// <param name="data">Данные объекта. Поддерживаемые форматы: XML, JSON, IDictionary, XElement. + IDictionary в Attributes, IDictionary в Objects</param>
	/// <exception cref="ArgumentNullException">data имеет пустое значение.</exception>
	/// <exception cref="FormatException">Данные имеют неверный или не поддерживаемый формат.</exception>
	public SimpleObject(object data)
	{
		// Owner is set before Deserialize because the duplicate-id check there looks into the
		// owner collection.
		OwnerCollection = null;
		Deserialize(data);
	}

	/// <summary>Инициализирует новый экземпляр класса <see cref="SimpleObject"/> указанным идентификатором и именем класса.</summary>
	/// <remarks>Конструктор служит для инициализации внутренних коллекций.</remarks>
	/// <param name="id">Id объекта.</param>
	/// <param name="className">Имя класса объекта.</param>
	/// <param name="ownerCollection">Коллекнция в которой будет находиться экземпляр.</param>
	/// <exception cref="ArgumentNullException">id или className или collection содержат неверные символы.</exception>
	/// <exception cref="ArgumentNullException">className или ownerCollection имеет пустое значение.</exception>
	internal SimpleObject(string id, string className, SimpleObjectCollection ownerCollection)
	{
		if (string.IsNullOrEmpty(className))
		{
			throw new ArgumentNullException(nameof(className));
		}

		if (ownerCollection == null)
		{
			throw new ArgumentNullException(nameof(ownerCollection));
		}

		if (!string.IsNullOrEmpty(id))
		{
			if (!_IdPattern.IsMatch(id)) throw new ArgumentOutOfRangeException(STORAGE_ROOT_ID);
			Id = id;
		}
		else
		{
			Id = Guid.NewGuid().ToString("N");
		}

		if (!_ClassPattern.IsMatch(className))
			throw new ArgumentOutOfRangeException(nameof(className));

		Class = className;
		Attributes = new SimpleObjectAttributeCollection(this);
		Attributes.CollectionChanged += OnAttributeCollectionChanged;
		Objects = new SimpleObjectCollection(this);
		Objects.CollectionChanged += OnObjectCollectionChanged;
		OwnerCollection = ownerCollection;
	}

	/// <summary>Инициализирует новый экземпляр класса <see cref="SimpleObject"/> указанными данными объекта.</summary>
	/// <remarks>Экземпляр является частью структуры данных доставленной с Welletec SOS.</remarks>
	/// <param name="data">Данные объекта. Поддерживаемые форматы: XML, JSON, IDictionary, XElement. + IDictionary в Attributes, IDictionary в Objects</param>
	/// <param name="ownerCollection">Коллекнция в которой будет находиться экземпляр.</param>
	/// <exception cref="ArgumentNullException">collection имеет пустое значение.</exception>
	/// <exception cref="FormatException">Данные имеют неверный или не поддерживаемый формат.</exception>
	internal SimpleObject(object data, SimpleObjectCollection ownerCollection)
	{
		// Owner collection must be assigned before Deserialize so CheckInOwnerCollection can
		// reject an id already used by another member.
		OwnerCollection = ownerCollection ?? throw new ArgumentNullException(nameof(ownerCollection));
		Deserialize(data);
	}

	/// <summary>Коллекция атрибутов объекта.</summary>
	public SimpleObjectAttributeCollection Attributes { get; private set; }

	/// <summary>Идентификатор класса объекта.</summary>
	/// <remarks>Идентификатор класса может быть как числовым так и текстовым.</remarks>
	public string Class { get; protected set; }

	/// <summary>Id объекта.</summary>
	public string Id { get; private set; }

	/// <summary>Коллекция дочерних объектов.</summary>
	public SimpleObjectCollection Objects { get; private set; }

	/// <summary>Объект-владелец.</summary>
	public SimpleObject Owner => OwnerCollection?.Owner;

	/// <summary>Соответствующая коллекция владельца.</summary>
	internal SimpleObjectCollection OwnerCollection { get; set; }

	/// <summary>Устанавливает данные объекта с использованием указанных исходных данных.</summary>
	/// <remarks>Экземпляр является частью структуры данных доставленной с Welletec SOS.</remarks>
	/// <param name="data">IDictionary, string, byte[], XElement, SimpleObject</param>
	/// <exception cref="ArgumentNullException">data имеет пустое значение.</exception>
	/// <exception cref="FormatException">Данные имеют неверный или не поддерживаемый формат.</exception>
	public void Deserialize(object data)
	{
		if (data == null) throw new ArgumentNullException(nameof(data));

		switch (data)
		{
			case string sdata:
				{
					// The format is guessed from the first non-blank character: '<' means XML, '{'
					// means JSON; anything else is rejected.
					if (sdata.TrimStart().StartsWith("<"))
						Parse(sdata, SerializationFormat.Xml);
					else if (sdata.TrimStart().StartsWith("{"))
						Parse(sdata, SerializationFormat.JSON);
					else
						throw new FormatException(Resources.Object_DataIsNotObjectRepresentation);
					return;
				}
			case byte[] bdata:
				{
					// An empty byte array is reported as a missing argument rather than a format
					// error.
					if (bdata.Length == 0) throw new ArgumentNullException(nameof(data));
					Parse(bdata);
					return;
				}

			case XElement xeData:
				{
					Parse(xeData);
					return;
				}

			// Only a concrete Dictionary<string, object> is accepted here; other IDictionary
			// implementations fall to the default and throw FormatException.
			case Dictionary<string, object> doData:
				{
					Parse(doData);
					return;
				}

			case SimpleObject soData:
				{
					// Copying another object takes its id, so it must not clash with a different
					// member of this object's owner collection.
					if (CheckInOwnerCollection(soData.Id))
						throw new InvalidOperationException(Resources.Object_CollectionAlreadyContainsObjectWithSomeId);

					Id = soData.Id;
					Class = soData.Class;
					// Collections are rebuilt with this object as owner and the change handlers
					// are hooked again, since the replaced collections carried the old
					// subscriptions.
					Attributes = new SimpleObjectAttributeCollection(soData.Attributes, this);
					Attributes.CollectionChanged += OnAttributeCollectionChanged;
					Objects = new SimpleObjectCollection(soData.Objects, this);
					Objects.CollectionChanged += OnObjectCollectionChanged;
					return;
				}

			default:
				throw new FormatException(Resources.Object_DataIsNotObjectRepresentation);
		}
	}

	/// <summary>Сериализует объект в указанный формат.</summary>
	/// <remarks>Экземпляр является частью структуры данных доставленной с Welletec SOS.</remarks>
	/// <param name="format">Формат.</param>
	/// <returns>string или byte[]</returns>
	public object Serialize(SerializationFormat format)
	{
		switch (format)
		{
			case SerializationFormat.Binary:
				{
					return ToByteArray();
				}
			case SerializationFormat.Xml:
				{
					return ToXElement().ToString();
				}
			case SerializationFormat.JSON:
				{
					return ToJSON();
				}
			default:
				throw new NotImplementedException();
		}
	}

	/// <summary>Сериализует объект в массив.</summary>
	/// <returns>byte[]</returns>
	internal byte[] ToByteArray()
	{
		// Layout: id string, class string, then a 32-bit length and bytes for attributes, then the
		// same for child objects; Parse(byte[]) reads in exactly this order.
		using (MemoryStream ms = new MemoryStream())
		using (BinaryWriter bw = new BinaryWriter(ms))
		{
			bw.Write(Id);
			bw.Write(Class);
			var data = Attributes.ToByteArray();
			bw.Write(data.Length);
			// A zero length is written without any bytes, and the reader relies on that to skip
			// reading.
			if (data.Length > 0)
				bw.Write(data);
			data = Objects.ToByteArray();
			bw.Write(data.Length);
			if (data.Length > 0)
				bw.Write(data);

			return ms.ToArray();
		}
	}

	/// <summary>Сериализует объект в JSON.</summary>
	/// <returns>JSON string</returns>
	internal string ToJSON()
	{
		// The JSON is assembled by hand; id and class are inserted unescaped, so this depends on
		// them holding no quotes or backslashes.
		var sb = new StringBuilder();
		sb.AppendLine("{");
		sb.AppendFormat("\"{0}\":\"{1}\",{2}", STORAGE_ROOT_ID, Id, Environment.NewLine);
		sb.AppendFormat("\"{0}\":\"{1}\",{2}", STORAGE_ROOT_CLASS, Class, Environment.NewLine);
		sb.AppendLine(Attributes.ToJSON() + ",");
		sb.AppendLine(Objects.ToJSON());
		sb.Append("}");
		return sb.ToString();
	}

	/// <summary>Сериализует объект в XElement.</summary>
	/// <returns>XElement</returns>
	internal XElement ToXElement()
	{
		var result = new XElement(STORAGE_ROOT);

		result.Add(new XAttribute(STORAGE_ROOT_ID, Id));
		result.Add(new XAttribute(STORAGE_ROOT_CLASS, Class));
		result.Add(new XElement(Attributes.ToXElement()));
		result.Add(new XElement(Objects.ToXElement()));

		return result;
	}

	/// <summary>
	/// True only when another object with the same id is already in the owner collection; finding
	/// this object itself is not a conflict.
	/// </summary>
	private bool CheckInOwnerCollection(string id)
	{
		if (OwnerCollection == null) return false;
		if (!OwnerCollection.Contains(id)) return false;
		if (ReferenceEquals(OwnerCollection[id], this)) return false;
		return true;
	}

	private void OnAttributeCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		switch (e.Action)
		{
			case NotifyCollectionChangedAction.Add:
				{
					break;
				}
			case NotifyCollectionChangedAction.Remove:
				{
					break;
				}
			case NotifyCollectionChangedAction.Replace:
				{
					break;
				}
			case NotifyCollectionChangedAction.Move:
				{
					break;
				}
			case NotifyCollectionChangedAction.Reset:
				{
					break;
				}
		}
	}

	private void OnObjectCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		switch (e.Action)
		{
			case NotifyCollectionChangedAction.Add:
				{
					break;
				}
			case NotifyCollectionChangedAction.Remove:
				{
					break;
				}
			case NotifyCollectionChangedAction.Replace:
				{
					break;
				}
			case NotifyCollectionChangedAction.Move:
				{
					break;
				}
			case NotifyCollectionChangedAction.Reset:
				{
					break;
				}
		}
	}

	/// <summary>
	/// Any non-format error while reading is wrapped in FormatException, so callers see one
	/// exception type for bad data; existing FormatExceptions pass through unchanged.
	/// </summary>
	private void Parse(byte[] data)
	{
		try
		{
			using (MemoryStream ms = new MemoryStream(data))
			using (BinaryReader br = new BinaryReader(ms))
			{
				var id = br.ReadString();
				var className = br.ReadString();

				// The owner-collection check runs before the id and class are validated, so a
				// duplicate id is reported as InvalidOperationException even when the class is
				// also bad.
				if (CheckInOwnerCollection(id))
					throw new InvalidOperationException(Resources.Object_CollectionAlreadyContainsObjectWithSomeId);

				if (!_IdPattern.IsMatch(id)) throw new FormatException(Resources.Object_ObjectIdContainsInvalidCharacters);

				if (string.IsNullOrEmpty(className))
					throw new FormatException(Resources.Object_ObjectClassNameNotPresent);

				if (!_ClassPattern.IsMatch(className))
					throw new FormatException(Resources.Object_ObjectClassNameContainsInvalidCharacters);

				Id = id;
				Class = className;
				var attrLength = br.ReadInt32();
				// Collections read from bytes are not subscribed to the change handlers, unlike
				// the XML and dictionary paths.
				Attributes = attrLength > 0 ? new SimpleObjectAttributeCollection(br.ReadBytes(attrLength), this) : new SimpleObjectAttributeCollection(this);

				var objLength = br.ReadInt32();
				Objects = objLength > 0 ? new SimpleObjectCollection(br.ReadBytes(objLength), this) : new SimpleObjectCollection(this);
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

	private void Parse(string data, SerializationFormat format)
	{
		switch (format)
		{
			case SerializationFormat.Xml:
				{
					var xd = XDocument.Parse(data);
					Parse(xd.Root);
					return;
				}
			case SerializationFormat.JSON:
				{
					// The JSON top level must decode to a dictionary; any other value makes the
					// cast throw InvalidCastException.
					var d = (Dictionary<string, object>)JsonParser.Decode(data);
					Parse(d);
					return;
				}
			default:
				throw new NotImplementedException();
		}
	}

	private void Parse(XElement xe)
	{
		//Check root node.
		if (xe.Name != STORAGE_ROOT) throw new FormatException(Resources.Object_DataIsNotObjectRepresentation);

		string id;
		// A missing id attribute gets a fresh GUID, while a missing class attribute is a format
		// error.
		var xan = xe.Attribute(STORAGE_ROOT_ID);
		if (xan != null)
			id = xan.Value;
		else
			id = Guid.NewGuid().ToString("N");

		string className;
		xan = xe.Attribute(STORAGE_ROOT_CLASS);
		if (xan != null)
			className = xan.Value;
		else
			throw new FormatException(Resources.Object_ObjectClassNameNotPresent);

		if (CheckInOwnerCollection(id))
			throw new InvalidOperationException(Resources.Object_CollectionAlreadyContainsObjectWithSomeId);

		if (!_IdPattern.IsMatch(id)) throw new FormatException(Resources.Object_ObjectIdContainsInvalidCharacters);

		if (string.IsNullOrEmpty(className))
			throw new FormatException(Resources.Object_ObjectClassNameNotPresent);

		if (!_ClassPattern.IsMatch(className))
			throw new FormatException(Resources.Object_ObjectClassNameContainsInvalidCharacters);

		Id = id;
		Class = className;


		// Empty collections are set first so the object is never left without them; the blocks
		// below then replace them.
		Attributes = new SimpleObjectAttributeCollection(this);
		Attributes.CollectionChanged += OnAttributeCollectionChanged;
		Objects = new SimpleObjectCollection(this);
		Objects.CollectionChanged += OnObjectCollectionChanged;


		var xaes = xe.Element("attributes");
		if (xaes != null)
		{
			Attributes = new SimpleObjectAttributeCollection(xaes, this);
			Attributes.CollectionChanged += OnAttributeCollectionChanged;
		}
		else
		{
			Attributes = new SimpleObjectAttributeCollection(this);
			Attributes.CollectionChanged += OnAttributeCollectionChanged;
		}

		var xoes = xe.Element("objects");
		if (xoes != null)
		{
			Objects = new SimpleObjectCollection(xoes, this);
			Objects.CollectionChanged += OnObjectCollectionChanged;
		}
		else
		{
			Objects = new SimpleObjectCollection(this);
			Objects.CollectionChanged += OnObjectCollectionChanged;
		}
	}

	private void Parse(IDictionary<string, object> data)
	{
		string id;
		if (data.ContainsKey(STORAGE_ROOT_ID))
			id = data[STORAGE_ROOT_ID] as string;
		else
			id = Guid.NewGuid().ToString("N");

		string className;
		if (data.ContainsKey(STORAGE_ROOT_CLASS))
			className = data[STORAGE_ROOT_CLASS] as string;
		else
			throw new FormatException(Resources.Object_ObjectClassNameNotPresent);

		if (CheckInOwnerCollection(id))
			throw new InvalidOperationException(Resources.Object_CollectionAlreadyContainsObjectWithSomeId);

		// Unlike the XML path, an empty id here is an error rather than being replaced by a new
		// GUID.
		if (string.IsNullOrEmpty(id) || !_IdPattern.IsMatch(id))
			throw new FormatException(Resources.Object_ObjectIdContainsInvalidCharacters);


		if (string.IsNullOrEmpty(className))
			throw new FormatException(Resources.Object_ObjectClassNameNotPresent);

		if (!_ClassPattern.IsMatch(className))
			throw new FormatException(Resources.Object_ObjectClassNameContainsInvalidCharacters);

		Id = id;
		Class = className;

		Attributes = new SimpleObjectAttributeCollection(this);
		Attributes.CollectionChanged += OnAttributeCollectionChanged;
		Objects = new SimpleObjectCollection(this);
		Objects.CollectionChanged += OnObjectCollectionChanged;

		if (data.ContainsKey("attributes"))
		{
			// The "attributes" value must be an ArrayList, otherwise the cast throws
			// InvalidCastException.
			Attributes = new SimpleObjectAttributeCollection((ArrayList)data["attributes"], this);
			Attributes.CollectionChanged += OnAttributeCollectionChanged;
		}

		if (data.ContainsKey("objects"))
		{
			Objects = new SimpleObjectCollection(data["objects"], this);
			Objects.CollectionChanged += OnObjectCollectionChanged;
		}
	}

	#region ISimpleObject

	ISimpleObjectAttributeCollection ISimpleObject.Attributes => Attributes;

	string ISimpleObject.Class => Class;

	string ISimpleObject.Id => Id;

	ISimpleObjectCollection ISimpleObject.Objects => Objects;

	ISimpleObject ISimpleObject.Owner => Owner;

	void ISimpleObject.Deserialize(object data)
	{
		Deserialize(data);
	}

	object ISimpleObject.Serialize(SerializationFormat format)
	{
		return Serialize(format);
	}

	#endregion
}
