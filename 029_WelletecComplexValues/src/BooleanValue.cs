/*
 * Wraps a single Boolean as a complex value, with a one-byte binary form, a JSON data object and
 * culture-independent text. FromByteArray reads exactly the one byte that ToByteArray writes.
 * Compare accepts a plain Boolean or another BooleanValue and allows only equality tests.
 */
using System;
using System.Buffers;
using System.ComponentModel;
using System.Numerics;
using System.Text;
using System.Text.Json;
using Welletec.Data;
using Welletec.Extensions;
using Welletec.ComplexValues.DataModels;

namespace Welletec.ComplexValues
{
	/// <summary>
	/// Представляет сложное булевское значение.
	/// </summary>
	[DisplayName(typeof(Resources), nameof(BooleanValue), "Логическое")]
	public sealed class BooleanValue : ComplexValue, ICloneable, IEquatable<BooleanValue>
	{
		#region Конструкторы

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public BooleanValue()
		{
		}

		/// <summary>
		/// Инициализирует экземпляр класса реальными данными.
		/// </summary>
		/// <param name="data">Реальные данные.</param>
		public BooleanValue(BooleanValueDto data)
		{
			_Value = data.Value;
		}
		#endregion

		#region Поля

		private Boolean _Value;

		#endregion

		#region Методы

		/// <inheritdoc/>
		public static BooleanValue FromByteArray(Byte[] data)
		{
			// Only a one-byte array is accepted. BitConverter.ToBoolean then treats any non-zero
			// byte as true, so 0x02 reads back as true.
			if (data.Length != 1)
			{
				throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
			}
			var booleanValue = new BooleanValue();
			try
			{
				booleanValue._Value = BitConverter.ToBoolean(data, 0);
			}
			catch (Exception e)
			{
				throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported, e);
			}
			return booleanValue;
		}

		/// <inheritdoc/>
		public static BooleanValue FromJson(String data)
		{
			var aDto = JsonSerializer.Deserialize<BooleanValueDto>(data);
			if (aDto == null)
			{
				throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
			}
			// Sets the field directly, giving the same result as the DTO constructor.
			var booleanValue = new BooleanValue
			{
				_Value = aDto.Value
			};
			return booleanValue;
		}

		#endregion

		#region Реализации

		/// <inheritdoc/>
		public Boolean Value
		{
			get => _Value;
			set => _Value = value;
		}

		/// <inheritdoc/>
		public override void Clear()
		{
			_Value = false;
		}

		/// <inheritdoc/>
		public BooleanValue Clone()
		{
			return new BooleanValue
			{
				_Value = _Value
			};
		}
		///<inheritdoc/>
		Object ICloneable.Clone()
		{
			return Clone();
		}

		///<inheritdoc/>
		public override Boolean Compare(Object value, ComparisonMethod method)
		{
			if (value == null)
			{
				return false;
			}
			Boolean v;
			// A boxed Boolean or another BooleanValue supplies the compared value. Anything else,
			// including the strings True or False, gives false.
			if (value is Boolean)
			{
				v = (Boolean)value;
			}
			else if (value is BooleanValue bVal)
			{
				v = bVal.Value;
			}
			else
			{
				return false;
			}
			// Only Equals and NotEquals are supported; ordering methods throw
			// UnsupportedComparisonMethodException.
			switch (method)
			{
				case ComparisonMethod.Equals:
					return _Value == v;
				case ComparisonMethod.NotEquals:
					return _Value != v;
				default:
					throw new UnsupportedComparisonMethodException(method);
			}
		}

		/// <inheritdoc/>
		public override Byte[] ToByteArray()
		{
			// BitConverter.GetBytes on a Boolean yields one byte, 1 or 0, which passes the length
			// check in FromByteArray.
			return BitConverter.GetBytes(_Value);
		}
		/// <inheritdoc/>
		public override String ToString()
		{
			return _Value.ToString(Globals.DefaultToStringCulture);
		}
		///<inheritdoc/>
		public override String ToString(String format, IFormatProvider formatProvider)
		{
			if (formatProvider == null)
			{
				formatProvider = Globals.DefaultToStringCulture;
			}
			// Boolean.ToString ignores the provider, so the text is True or False in every
			// culture, and the format argument is not used.
			return _Value.ToString(formatProvider);
		}

		/// <summary>
		/// Возвращает реальные данные значения.
		/// </summary>
		/// <returns>Реальные данные значения.</returns>
		public BooleanValueDto ToDto()
		{
			return new BooleanValueDto
			{
				Value = _Value
			};
		}

		///<inheritdoc/>
		public Boolean Equals(BooleanValue other)
		{
			return Compare(other, ComparisonMethod.Equals);
		}
		#endregion
	}
}
