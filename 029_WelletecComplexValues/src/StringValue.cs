using System;
using System.Text;
using System.Text.Json;
using Welletec.ComplexValues.DataModels;
using Welletec.Data;

namespace Welletec.ComplexValues
{
	/// <summary>
	/// Строка.
	/// </summary>
	[DisplayName(typeof(ComplexValues.Resources), nameof(ComplexValues.Resources.StringValue), "Строка")]
	public sealed class StringValue : ComplexValue, ICloneable, IEquatable<StringValue>
	{
		#region Constructors

		/// <summary>
		/// Инициализирует объект по умолчанию.
		/// </summary>
		public StringValue()
		{
		}

		/// <summary>
		/// Инициализирует объект из DTO-объекта.
		/// </summary>
		/// <param name="data">DTO-объект.</param>
		public StringValue(StringValueDto data)
		{
			// A null from the DTO is stored as an empty string, the same as the Value setter.
			_Value = data.Value ?? string.Empty;
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Значение строки.
		/// </summary>
		public string Value
		{
			get => _Value;
			// Null is stored as an empty string, so the ordinal comparisons and UTF-8 encoding
			// below always get a non-null string when the value is set through this property.
			set => _Value = value ?? string.Empty;
		}

		/// <summary>
		/// Возвращает значение, указывающее, что объект не содержит данные.
		/// </summary>
		public override bool IsEmpty => string.IsNullOrEmpty(_Value);

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Создаёт объект из бинарных данных.
		/// </summary>
		/// <param name="data">Бинарные данные.</param>
		/// <returns>Объект.</returns>
		public static StringValue FromByteArray(byte[] data)
		{
			var result = new StringValue();
			try
			{
				// The whole array is decoded as UTF-8 with no header or version byte, the mirror
				// of ToByteArray. A null array makes GetString throw, and that is reported as an
				// unsupported format.
				result._Value = Encoding.UTF8.GetString(data);
			}
			catch (Exception ex)
			{
				throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported, ex);
			}
			return result;
		}

		/// <summary>
		/// Создаёт объект из данных JSON.
		/// </summary>
		/// <param name="data">Данные JSON.</param>
		/// <returns>Объект.</returns>
		public static StringValue FromJson(string data)
		{
			// A JSON literal null deserializes to a null DTO, which is rejected here. Malformed
			// JSON throws a JsonException from the serializer, which is not wrapped.
			var dto = JsonSerializer.Deserialize<StringValueDto>(data);
			if (dto == null)
				throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
			return new(dto);
		}

		#endregion Public Methods

		#region Inherited Methods

		/// <summary>
		/// Сбрасывает значение объекта.
		/// </summary>
		public override void Clear()
		{
			_Value = string.Empty;
		}

		/// <summary>
		/// Создаёт копию объекта.
		/// </summary>
		/// <returns>Копия объекта.</returns>
		public StringValue Clone()
		{
			return new StringValue { _Value = _Value };
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Сравнивает объект с другим объектом.
		/// </summary>
		/// <param name="value">Объект для сравнения.</param>
		/// <param name="method">Метод сравнения.</param>
		/// <returns>Результат сравнения.</returns>
		public override bool Compare(object value, ComparisonMethod method)
		{
			if (value == null)
				return false;
			// Any other object is compared through its ToString text, so Compare(42, Eq) is true
			// when the value is "42".
			string str = value is string strValue ? strValue : (value is StringValue strVal ? strVal._Value : (value.ToString() ?? string.Empty));
			return method switch
			{
				ComparisonMethod.Equals => string.CompareOrdinal(_Value, str) == 0,
				ComparisonMethod.NotEquals => string.CompareOrdinal(_Value, str) != 0,
				ComparisonMethod.Contains => _Value.IndexOf(str, StringComparison.Ordinal) != -1,
				ComparisonMethod.NotContains => _Value.IndexOf(str, StringComparison.Ordinal) == -1,
				_ => throw new UnsupportedComparisonMethodException(method),
			};
		}

		/// <summary>
		/// Преобразует объект в бинарные данные.
		/// </summary>
		/// <returns>Бинарные данные.</returns>
		public override byte[] ToByteArray()
		{
			return Encoding.UTF8.GetBytes(_Value);
		}

		/// <summary>
		/// Возвращает строковое представление значения объекта.
		/// </summary>
		/// <returns>Строковое представление значения объекта.</returns>
		public override string ToString()
		{
			return _Value;
		}

		/// <summary>
		/// Возвращает строковое представление значения объекта по заданному коду формата и сведениям о формате, с учётом языковых и региональных параметров.
		/// Для пользовательских реализаций не ButtonedNumericValue, формат по умолчанию игнорируется.
		/// </summary>
		/// <param name="format">Код формата, поддерживающий форматы значения объекта.</param>
		/// <param name="formatProvider">Сведения, предоставляющие возможности форматирования, определяющие языковые и региональные параметры для определённого формата по умолчанию.</param>
		/// <returns>Строковое представление значения.</returns>
		public override string ToString(string format, IFormatProvider formatProvider)
		{
			return _Value;
		}

		#endregion Inherited Methods

		#region Internal data

		/// <summary>
		/// Значение строки.
		/// </summary>
		private string _Value = string.Empty;

		#endregion Internal data

		#region DTO

		/// <summary>
		/// Конвертирует объект в DTO-объект.
		/// </summary>
		/// <returns>DTO-объект.</returns>
		public StringValueDto ToDto() => new()
		{
			Value = _Value,
		};

		#endregion DTO

		#region IEquatable

		/// <summary>
		/// Индикатор равенства другому объекту того же типа.
		/// </summary>
		/// <param name="other">Объект для сравнения с данным объектом.</param>
		/// <returns>Результат сравнения.</returns>
		public bool Equals(StringValue? other)
		{
			// A null other makes Compare return false, so Equals(null) is false.
			return Compare(other, ComparisonMethod.Equals);
		}

		#endregion IEquatable
	}
}
