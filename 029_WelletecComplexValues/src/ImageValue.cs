using System.Text.Json;
using Welletec.ComplexValues.DataModels;
using Welletec.Data;

namespace Welletec.ComplexValues;

/// <summary>
/// Изображение
/// </summary>
[DisplayName(typeof(Resources), "ImageValue", "Изображение")]
public sealed class ImageValue :
	ComplexValue,
	ICloneable,
	IEquatable<ImageValue>
{
	#region Fields

	private byte[] _Value = Array.Empty<byte>();

	#endregion

	#region .ctor

	/// <summary>
	/// Создает новый экземпляр значения типа <see cref="ImageValue"/> без заполнения данных
	/// </summary>
	public ImageValue()
	{

	}

	/// <summary>
	/// Создает новый экземпляр значения типа <see cref="ImageValue"/> из указанного объекта
	/// </summary>
	/// <param name="data">Экземпляр объекта, содержащего данные об изображении</param>
	public ImageValue(ImageValueDto data)
	{
		// The DTO's array is kept by reference, not copied.
		_Value = data.Value;
	}

	#endregion

	#region Properties

	///<inheritdoc/>
	public byte[] Value
	{
		get => _Value;
		// The array is stored and returned by reference, so outside changes to it alter this
		// value.
		set => _Value = value;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Создает новый экземпляр значения типа <see cref="ImageValue"/> из указанного массива байт
	/// </summary>
	/// <param name="data">Массив байт, содержащий данные об изображении</param>
	public static ImageValue FromByteArray(byte[] data)
	{
		// The bytes are raw image data with no version header and are not copied. ToByteArray
		// returns the same array.
		return new ImageValue() { _Value = data };
	}

	/// <summary>
	/// Создает новый экземпляр значения типа <see cref="ImageValue"/> из указанной строки JSON
	/// </summary>
	/// <exception cref="UnsupportedFormatException">Данные в неподдерживаемом формате или содержат недопустимые значения</exception>
	public static ImageValue FromJson(string data)
	{
		ImageValueDto? dto = JsonSerializer.Deserialize<ImageValueDto>(data);
		if (dto == null)
			throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
		return new ImageValue(dto);
	}

	/// <inheritdoc/>
	public override void Clear()
	{
		_Value = Array.Empty<byte>();
	}

	/// <summary>
	/// Создает поверхностную копию текущего экземпляра
	/// </summary>
	public ImageValue Clone()
	{
		// The array is copied, so the clone does not share its bytes with the source, unlike the
		// other constructors.
		return new ImageValue { _Value = (byte[])this._Value.Clone() };
	}

	object ICloneable.Clone()
	{
		return Clone();
	}

	/// <inheritdoc/>
	public override bool Compare(object? value, ComparisonMethod method)
	{
		// Equality is byte-by-byte over the sequence, and any other comparison method throws.
		if (value == null)
			return false;

		byte[] expected;
		if (value is byte[] array)
			expected = array;
		else if (value is ImageValue img)
			expected = img.Value;
		else
			return false;

		switch (method)
		{
			case ComparisonMethod.Equals:
				return this._Value.SequenceEqual(expected);
			case ComparisonMethod.NotEquals:
				return !this._Value.SequenceEqual(expected);
			default:
				throw new UnsupportedComparisonMethodException(method);
		}
	}

	/// <inheritdoc/>
	public override byte[] ToByteArray()
	{
		return this._Value;
	}

	/// <inheritdoc/>
	public override string ToString()
	{
		// Both ToString overloads return Base64 and ignore format and culture.
		return Convert.ToBase64String(this._Value);
	}

	/// <inheritdoc/>
	public override string ToString(string format, IFormatProvider formatProvider)
	{
		return Convert.ToBase64String(this._Value);
	}

	/// <summary>
	/// Создает объект <see cref="ImageValueDto"/> для последующей сериализации, содержащий данные текущего экземпляра
	/// </summary>
	public ImageValueDto ToDto()
	{
		return new ImageValueDto { Value = (byte[])this._Value.Clone() };
	}

	///<inheritdoc/>
	public bool Equals(ImageValue? other)
	{
		return this.Compare(other, ComparisonMethod.Equals);
	}

	#endregion
}
