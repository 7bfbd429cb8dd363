/*
 * Holds one geometrical tolerance as plain fields and converts it to and from a versioned binary
 * layout, a DTO for JSON, and a display string in either a bracketed plain-text form or a tagged
 * form. FromByteArray and ToByteArray must read and write the fields in the same order after the
 * same version byte, or round trips break. The string fields are never null, because the DTO
 * constructor and the setters turn null into empty. ToString looks up tolerance-type characters in
 * a static table by 1-based index and joins the cells with a separator. Equality and comparison go
 * through Compare, which accepts either a bare number or another instance.
 */
using System.Text;
using System.Text.Json;
using Welletec.ComplexValues.DataModels;
using Welletec.Data;
using Welletec.Extensions;

namespace Welletec.ComplexValues;

/// <summary>
/// Допуск формы и расположения
/// </summary>
[DisplayName(typeof(Resources), "GeometricalToleranceValue", "Допуск формы и расположения")]
public sealed class GeometricalToleranceValue :
	ComplexValue,
	ICloneable,
	IEquatable<GeometricalToleranceValue>
{
	#region Fields

	/// <summary>
	/// Every field is copied in the same order by the DTO constructor, Clear, Clone, ToDto, both
	/// binary methods and the equality check, so a new field must be added to all of them.
	/// </summary>
	private double _Value;
	private int _BaseCharacteristics;
	private int _AdditionalCharacteristics;
	/// <summary>
	/// The string fields start empty and are only ever assigned non-null values, so ToByteArray and
	/// the ordinal comparisons never see null.
	/// </summary>
	private string _RestrictedLength = string.Empty;
	private int _Symbol;
	private int _Parameters;
	private string _Datum1 = string.Empty;
	private string _Datum2 = string.Empty;
	private int _Datum1Parameters;
	private int _Datum2Parameters;

	/// <summary>
	/// Indexed with BaseCharacteristics - 1 and AdditionalCharacteristics - 1 in ToString, so a
	/// code of 1 selects the first character and a code of 0 or one past the end selects nothing.
	/// </summary>
	private static readonly char[] _ToleranceTypeSymbols = new[]
	{
		'\u23e4', '\u23e5', '\u25cb', '\u232d', '\ue004', '\u2afd', '\u23ca',
		'\u2220', '\u25ce', '\u232f', '\u2316', '\u2573', '\u2197', '\u2197',
		'\u2197', '\u2330', '\u2330', '\u2312', '\u2313'
	};

	#endregion

	#region .ctor

	/// <summary>
	/// Создает новый экземпляр значения типа <see cref="GeometricalToleranceValue"/> без заполнения данных
	/// </summary>
	public GeometricalToleranceValue()
	{

	}

	/// <summary>
	/// Создает новый экземпляр значения типа <see cref="GeometricalToleranceValue"/> из указанного объекта
	/// </summary>
	/// <param name="data">Экземпляр объекта, содержащего данные о допуске формы и расположения</param>
	public GeometricalToleranceValue(GeometricalToleranceValueDto data)
	{
		// Null strings in the DTO become empty here, which keeps the non-null rule for values that
		// come from JSON.
		_Value = data.Value;
		_BaseCharacteristics = data.BaseCharacteristics;
		_AdditionalCharacteristics = data.AdditionalCharacteristics;
		_RestrictedLength = data.RestrictedLength ?? string.Empty;
		_Symbol = data.Symbol;
		_Parameters = data.Parameters;
		_Datum1 = data.Datum1 ?? string.Empty;
		_Datum2 = data.Datum2 ?? string.Empty;
		_Datum1Parameters = data.Datum1Parameters;
		_Datum2Parameters = data.Datum2Parameters;
	}

	#endregion

	#region Properties

	/// <summary>
	/// Значение
	/// </summary>
	public double Value { get => _Value; set => _Value = value; }

	/// <summary>
	/// Базовые характеристики
	/// </summary>
	public int BaseCharacteristics { get => _BaseCharacteristics; set => _BaseCharacteristics = value; }

	/// <summary>
	/// Дополнительные характеристики
	/// </summary>
	public int AdditionalCharacteristics { get => _AdditionalCharacteristics; set => _AdditionalCharacteristics = value; }

	/// <summary>
	/// Дополнительная информация (нормируемый участок)
	/// </summary>
	public string RestrictedLength
	{
		get => _RestrictedLength;
		// A null assignment stores an empty string rather than null.
		set => _RestrictedLength = value ?? string.Empty;
	}

	/// <summary>
	/// Символ
	/// </summary>
	public int Symbol { get => _Symbol; set => _Symbol = value; }

	/// <summary>
	/// Общие параметры
	/// </summary>
	public int Parameters { get => _Parameters; set => _Parameters = value; }

	/// <summary>
	/// Первая база
	/// </summary>
	public string Datum1
	{
		get => _Datum1;
		set => _Datum1 = value ?? string.Empty;
	}

	/// <summary>
	/// Вторая база
	/// </summary>
	public string Datum2
	{
		get => _Datum2;
		set => _Datum2 = value ?? string.Empty;
	}

	/// <summary>
	/// Параметры первой базы
	/// </summary>
	public int Datum1Parameters { get => _Datum1Parameters; set => _Datum1Parameters = value; }

	/// <summary>
	/// Параметры второй базы
	/// </summary>
	public int Datum2Parameters { get => _Datum2Parameters; set => _Datum2Parameters = value; }

	#endregion

	#region Methods

	/// <summary>
	/// Создает новый экземпляр значения типа <see cref="GeometricalToleranceValue"/> из указанного массива байт
	/// </summary>
	/// <param name="data">Массив байт, содержащий сериализованные данные о допуске формы и расположения</param>
	/// <exception cref="ArgumentNullException">Передано пустое значение <paramref name="data"/></exception>
	/// <exception cref="UnsupportedFormatException">Данные в неподдерживаемом формате</exception>
	public static GeometricalToleranceValue FromByteArray(byte[] data)
	{
		// A null check comes first, so a null array fails with ArgumentNullException and is not
		// wrapped as a format error.
		if (data == null)
			throw new ArgumentNullException(nameof(data));
		GeometricalToleranceValue result = new GeometricalToleranceValue();
		using (var ms = new MemoryStream(data))
		using (var br = new BinaryReader(ms, Encoding.UTF8))
			try
			{
				// The version check sits inside the try, so a wrong version is also reported as
				// UnsupportedFormatException, with the version exception as its inner exception.
				byte version = br.ReadByte();
				if (version != 2)
					throw new UnsupportedVersionException();
				// The read order must match the write order in ToByteArray exactly. The strings
				// are read with the length prefix that BinaryWriter.Write(string) puts in front of
				// them.
				result._Value = br.ReadDouble();
				result._BaseCharacteristics = br.ReadInt32();
				result._AdditionalCharacteristics = br.ReadInt32();
				result._RestrictedLength = br.ReadString();
				result._Symbol = br.ReadInt32();
				result._Parameters = br.ReadInt32();
				result._Datum1 = br.ReadString();
				result._Datum2 = br.ReadString();
				result._Datum1Parameters = br.ReadInt32();
				result._Datum2Parameters = br.ReadInt32();
			}
			catch (Exception ex)
			{
				// Any failure, such as a short array, a bad string prefix or a wrong version,
				// surfaces as this single exception type.
				throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported, ex);
			}
		return result;
	}

	/// <summary>
	/// Создает новый экземпляр значения типа <see cref="GeometricalToleranceValue"/> из указанной строки JSON
	/// </summary>
	/// <exception cref="UnsupportedFormatException">Данные в неподдерживаемом формате или содержат недопустимые значения</exception>
	public static GeometricalToleranceValue FromJson(string data)
	{
		// The DTO constructor turns null strings in the JSON into empty ones. A literal JSON null
		// gives a null DTO, and that is rejected here.
		GeometricalToleranceValueDto? dto = JsonSerializer.Deserialize<GeometricalToleranceValueDto>(data);
		if (dto == null)
			throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
		return new GeometricalToleranceValue(dto);
	}

	/// <inheritdoc/>
	public override void Clear()
	{
		_Value = 0;
		_BaseCharacteristics = 0;
		_AdditionalCharacteristics = 0;
		_RestrictedLength = string.Empty;
		_Symbol = 0;
		_Parameters = 0;
		_Datum1 = string.Empty;
		_Datum2 = string.Empty;
		_Datum1Parameters = 0;
		_Datum2Parameters = 0;
	}

	/// <summary>
	/// Создает поверхностную копию текущего экземпляра
	/// </summary>
	public GeometricalToleranceValue Clone()
	{
		// The strings are shared rather than copied. Strings are immutable, so the copy is still
		// fully independent.
		return new GeometricalToleranceValue
		{
			_Value = this._Value,
			_BaseCharacteristics = this._BaseCharacteristics,
			_AdditionalCharacteristics = this._AdditionalCharacteristics,
			_RestrictedLength = this._RestrictedLength,
			_Symbol = this._Symbol,
			_Parameters = this._Parameters,
			_Datum1 = this._Datum1,
			_Datum2 = this._Datum2,
			_Datum1Parameters = this._Datum1Parameters,
			_Datum2Parameters = this._Datum2Parameters
		};
	}

	object ICloneable.Clone()
	{
		return Clone();
	}

	/// <inheritdoc/>
	public override bool Compare(object? value, ComparisonMethod method)
	{
		// A number compares only against Value and supports all six methods. Another instance
		// compares every field and supports only Equals and NotEquals. Any other type returns
		// false.
		if (value == null)
			return false;
		if (value is double number)
			return this.Compare(number, method);
		if (value is GeometricalToleranceValue obj)
			return this.Compare(obj, method);
		return false;
	}

	/// <inheritdoc/>
	public override byte[] ToByteArray()
	{
		using (var ms = new MemoryStream())
		using (var wr = new BinaryWriter(ms, Encoding.UTF8))
		{
			// Must stay in step with the version that FromByteArray accepts.
			wr.Write((byte)2); // node version
			wr.Write(_Value);
			wr.Write(_BaseCharacteristics);
			wr.Write(_AdditionalCharacteristics);
			wr.Write(_RestrictedLength);
			wr.Write(_Symbol);
			wr.Write(_Parameters);
			wr.Write(_Datum1);
			wr.Write(_Datum2);
			wr.Write(_Datum1Parameters);
			wr.Write(_Datum2Parameters);
			// Flushing before ToArray makes sure all buffered bytes are in the stream.
			wr.Flush();
			return ms.ToArray();
		}
	}

	/// <inheritdoc/>
	public override string ToString()
	{
		return this.ToString(string.Empty, Globals.DefaultToStringCulture);
	}

	/// <inheritdoc/>
	public override string ToString(string format, IFormatProvider formatProvider)
	{
		if (formatProvider == null)
			formatProvider = Globals.DefaultToStringCulture;

		StringBuilder builder = new StringBuilder();
		// The simple format produces a bracketed string with '|' between cells. Any other format
		// wraps each cell in rect tags instead.
		bool plainTextFormat = ComplexValue.EnsureFormat(format) == ComplexValueStringFormat.Simple;
		string tdSplitter = plainTextFormat ? "|" : "</rect><!rect>";
		if (plainTextFormat)
			builder.Append('[');
		else
			builder.Append("<!rect>");

		// The type cell, with its separator, is written only when the base code is a valid 1-based
		// table index. The additional character is added only inside that cell. For example, a
		// base code of 3 with an additional code of 0 writes just the third table character.
		if (_BaseCharacteristics > 0 && _BaseCharacteristics <= _ToleranceTypeSymbols.Length)
		{
			builder.Append(_ToleranceTypeSymbols[_BaseCharacteristics - 1]);
			if (_AdditionalCharacteristics > 0 && _AdditionalCharacteristics <= _ToleranceTypeSymbols.Length)
				builder.Append(_ToleranceTypeSymbols[_AdditionalCharacteristics - 1]);
			builder.Append(tdSplitter);
		}

		// Symbol codes 1 to 6 add a prefix before the number. Any other code, including 0, adds
		// nothing.
		switch (_Symbol)
		{
			case 1: builder.Append('\u2300'); break;
			case 2: builder.Append('R'); break;
			case 3: builder.Append('T'); break;
			case 4: builder.Append("T/2 "); break;
			case 5: builder.Append($"{Resources.GeometricalToleranceValue_Sphere}\u00a0\u2300"); break;
			case 6: builder.Append($"{Resources.GeometricalToleranceValue_Sphere}\u00a0R"); break;
		}

		// The number is formatted with the given provider. A restricted length such as "100"
		// follows it as "/100".
		builder.Append(_Value.ToString(formatProvider));
		if (!string.IsNullOrEmpty(_RestrictedLength))
		{
			builder.Append('/');
			builder.Append(_RestrictedLength);
		}

		// Bit 0x1 and bit 0x4 each append their own marker character, and both can appear. Other
		// bits are ignored here.
		if (_Parameters != 0)
		{
			if ((_Parameters & 0x1) != 0)
				builder.Append('\u24c2');
			if ((_Parameters & 0x4) != 0)
				builder.Append('\u24c5');
		}

		if (!string.IsNullOrEmpty(_Datum1))
		{
			builder.Append(tdSplitter);
			builder.Append(_Datum1);
		}

		// When a datum has its 0x1 flag but no name, a separator is written first so that the
		// marker still opens its own cell.
		if (_Datum1Parameters != 0)
			if ((_Datum1Parameters & 0x1) != 0)
			{
				if (string.IsNullOrEmpty(_Datum1))
					builder.Append(tdSplitter);
				builder.Append('\u24c2');
			}

		// Example for the simple format: base 3, symbol 1, value 0.05, restricted length "100",
		// parameters 1 and datum "A" give '[', the third table character, '|', the symbol
		// character, "0.05/100", the marker, "|A" and ']'.
		if (!string.IsNullOrEmpty(_Datum2))
		{
			builder.Append(tdSplitter);
			builder.Append(_Datum2);
		}

		if (_Datum2Parameters != 0)
			if ((_Datum2Parameters & 0x1) != 0)
			{
				if (string.IsNullOrEmpty(_Datum2))
					builder.Append(tdSplitter);
				builder.Append('\u24c2');
			}

		if (plainTextFormat)
			builder.Append(']');
		else
			builder.Append("</rect>");
		return builder.ToString();
	}

	/// <summary>
	/// Создает объект <see cref="GeometricalToleranceValueDto"/> для последующей сериализации, содержащий данные текущего экземпляра
	/// </summary>
	public GeometricalToleranceValueDto ToDto()
	{
		return new GeometricalToleranceValueDto
		{
			Value = _Value,
			BaseCharacteristics = _BaseCharacteristics,
			AdditionalCharacteristics = _AdditionalCharacteristics,
			RestrictedLength = _RestrictedLength,
			Symbol = _Symbol,
			Parameters = _Parameters,
			Datum1 = _Datum1,
			Datum2 = _Datum2,
			Datum1Parameters = _Datum1Parameters,
			Datum2Parameters = _Datum2Parameters
		};
	}

	///<inheritdoc/>
	public bool Equals(GeometricalToleranceValue? other)
	{
		return this.Compare(other, ComparisonMethod.Equals);
	}

	/// <summary>
	/// Equals and NotEquals use AlmostEquals instead of exact double equality. The ordering methods
	/// compare directly.
	/// </summary>
	private bool Compare(double value, ComparisonMethod method)
	{
		switch (method)
		{
			case ComparisonMethod.Equals:
				return _Value.AlmostEquals(value);
			case ComparisonMethod.NotEquals:
				return !_Value.AlmostEquals(value);
			case ComparisonMethod.Greater:
				return _Value > value;
			case ComparisonMethod.GreaterOrEquals:
				return _Value >= value;
			case ComparisonMethod.Less:
				return _Value < value;
			case ComparisonMethod.LessOrEquals:
				return _Value <= value;
			default:
				throw new UnsupportedComparisonMethodException(method);
		}
	}

	private bool Compare(GeometricalToleranceValue? value, ComparisonMethod method)
	{
		if (value == null)
			return false;
		// Value uses AlmostEquals. The strings are compared ordinally, so case matters. All other
		// fields must match exactly.
		bool equal = _Value.AlmostEquals(value.Value) &&
				   _BaseCharacteristics == value.BaseCharacteristics &&
				   _AdditionalCharacteristics == value.AdditionalCharacteristics &&
				   string.CompareOrdinal(_RestrictedLength, value.RestrictedLength) == 0 &&
				   _Symbol == value.Symbol &&
				   _Parameters == value.Parameters &&
				   string.CompareOrdinal(_Datum1, value.Datum1) == 0 &&
				   string.CompareOrdinal(_Datum2, value.Datum2) == 0 &&
				   _Datum1Parameters == value.Datum1Parameters &&
				   _Datum2Parameters == value.Datum2Parameters;
		// Instances have no ordering, so Greater, Less and the other ordering methods throw
		// instead of returning false.
		switch (method)
		{
			case ComparisonMethod.Equals:
				return equal;
			case ComparisonMethod.NotEquals:
				return !equal;
			default:
				throw new UnsupportedComparisonMethodException(method);
		}
	}

	#endregion
}
