using System.Collections;
using System.Text;
using System.Text.Json;
using Welletec.ComplexValues.DataModels;
using Welletec.Data;

namespace Welletec.ComplexValues;

/// <summary>
/// Набор идентификаторов
/// </summary>
[DisplayName(typeof(Resources), "IdentifiersSetValue", "Набор идентификаторов")]
public sealed class IdentifiersSetValue :
	ComplexValue,
	ICloneable,
	IEnumerable<Guid>,
	IEquatable<IdentifiersSetValue>
{
	#region Fields

	/// <summary>
	/// A set, so duplicate identifiers collapse and enumeration order is not defined.
	/// </summary>
	private HashSet<Guid> _Items;

	#endregion

	#region .ctor

	/// <summary>
	/// Создает новый экземпляр значения типа <see cref="IdentifiersSetValue"/> без заполнения данных
	/// </summary>
	public IdentifiersSetValue()
	{
		this._Items = new HashSet<Guid>();
	}

	/// <summary>
	/// Создает новый экземпляр значения типа <see cref="IdentifiersSetValue"/> из указанного объекта
	/// </summary>
	/// <param name="data">Экземпляр объекта, содержащего набор идентификаторов</param>
	public IdentifiersSetValue(IdentifiersSetValueDto data)
	{
		// Duplicates in the DTO's Items collapse into one entry.
		this._Items = new HashSet<Guid>(data.Items);
	}

	#endregion

	#region Properties

	///<inheritdoc/>
	public int Count => _Items.Count;

	#endregion

	#region Methods

	/// <summary>
	/// Создает новый экземпляр значения типа <see cref="IdentifiersSetValue"/> из указанного массива байт
	/// </summary>
	/// <param name="data">Массив байт, содержащий сериализованные данные о наборе идентификаторов</param>
	/// <exception cref="ArgumentNullException">Передано пустое значение <paramref name="data"/></exception>
	/// <exception cref="UnsupportedFormatException">Данные в неподдерживаемом формате</exception>
	public static IdentifiersSetValue FromByteArray(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(nameof(data));
		IdentifiersSetValue result = new IdentifiersSetValue();
		using (var ms = new MemoryStream(data))
		using (var br = new BinaryReader(ms, Encoding.UTF8))
			try
			{
				byte version = br.ReadByte();
				if (version != 2)
					throw new UnsupportedVersionException();
				HashSet<Guid> items = new HashSet<Guid>();
				// The count is read from the data, and each identifier takes 16 bytes. A truncated
				// buffer makes the Guid constructor throw, and that is reported as a format error.
				int count = br.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					// Duplicate identifiers in the data are silently merged, so Count can end up
					// below the stored count.
					items.Add(new Guid(br.ReadBytes(16)));
				}
				result._Items = items;
			}
			catch (Exception ex)
			{
				throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported, ex);
			}
		return result;
	}

	/// <summary>
	/// Создает новый экземпляр значения типа <see cref="IdentifiersSetValue"/> из указанной строки JSON
	/// </summary>
	/// <exception cref="UnsupportedFormatException">Данные в неподдерживаемом формате или содержат недопустимые значения</exception>
	public static IdentifiersSetValue FromJson(string data)
	{
		IdentifiersSetValueDto? dto = JsonSerializer.Deserialize<IdentifiersSetValueDto>(data);
		if (dto == null)
			throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
		return new IdentifiersSetValue(dto);
	}

	///<inheritdoc/>
	public void Add(Guid item)
	{
		this._Items.Add(item);
	}

	/// <inheritdoc/>
	public override void Clear()
	{
		this._Items.Clear();
	}

	/// <summary>
	/// Создает поверхностную копию текущего экземпляра
	/// </summary>
	public IdentifiersSetValue Clone()
	{
		IdentifiersSetValue result = new IdentifiersSetValue();
		foreach (Guid item in _Items)
		{
			result._Items.Add(item);
		}
		return result;
	}

	object ICloneable.Clone()
	{
		return Clone();
	}

	///<inheritdoc/>
	public bool Remove(Guid item)
	{
		return _Items.Remove(item);
	}

	///<inheritdoc/>
	public bool Contains(Guid item)
	{
		return _Items.Contains(item);
	}

	/// <inheritdoc/>
	public override bool Compare(object? value, ComparisonMethod method)
	{
		if (value == null)
			return false;

		IEnumerable<Guid> expected;
		// A string is read as ';'-separated identifiers. Empty and unparsable entries are skipped,
		// so "a;;b" with one bad part compares against the remaining valid ones. Comparison is set
		// equality, independent of order.
		if (value is string str)
		{
			IdentifiersSetValue tmp = new IdentifiersSetValue();
			foreach (string item in str.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (Guid.TryParse(item, out Guid guid))
				{
					tmp.Add(guid);
				}
			}
			expected = tmp;
		}
		else if (value is IdentifiersSetValue idSet)
			expected = idSet;
		else
			return false;

		switch (method)
		{
			case ComparisonMethod.Equals:
				return this._Items.SetEquals(expected);
			case ComparisonMethod.NotEquals:
				return !this._Items.SetEquals(expected);
			default:
				throw new UnsupportedComparisonMethodException(method);
		}
	}

	///<inheritdoc/>
	public IEnumerator<Guid> GetEnumerator()
	{
		return _Items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	/// <inheritdoc/>
	public override byte[] ToByteArray()
	{
		using (var ms = new MemoryStream())
		using (var wr = new BinaryWriter(ms, Encoding.UTF8))
		{
			wr.Write((byte)2); // node version
			// The layout is the version byte, an Int32 count, then 16 raw bytes per identifier,
			// matching FromByteArray.
			wr.Write(Count);
			foreach (Guid item in _Items)
			{
				wr.Write(item.ToByteArray());
			}
			wr.Flush();
			return ms.ToArray();
		}
	}

	///<inheritdoc/>
	public override string ToString()
	{
		// Uses the same ';' separator that Compare accepts, so this string compares equal to the
		// set. The format arguments of the overload below are ignored.
		return string.Join(";", this._Items.Select(item => item.ToString()));
	}

	/// <inheritdoc/>
	public override string ToString(string format, IFormatProvider formatProvider)
	{
		return ToString();
	}

	/// <summary>
	/// Создает объект <see cref="IdentifiersSetValueDto"/> для последующей сериализации, содержащий данные текущего экземпляра
	/// </summary>
	public IdentifiersSetValueDto ToDto()
	{
		return new IdentifiersSetValueDto
		{
			Items = new HashSet<Guid>(this._Items)
		};
	}

	///<inheritdoc/>
	public bool Equals(IdentifiersSetValue? other)
	{
		return this.Compare(other, ComparisonMethod.Equals);
	}

	#endregion
}
