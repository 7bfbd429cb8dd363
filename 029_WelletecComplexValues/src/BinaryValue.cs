/*
 * Wraps a byte array as a complex value. The raw bytes serve as its binary form and, through
 * Base64, as its text form, and equality compares the bytes element by element. The byte-array
 * factory, the DTO constructor, the Value property and ToByteArray share the array without
 * copying. Clone and ToDto make copies.
 */
using System;
using System.Buffers;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using System.Text.Json;
using Welletec.Data;
using Welletec.Extensions;
using Welletec.ComplexValues.DataModels;

namespace Welletec.ComplexValues
{
	/// <summary>
	/// Представляет сложное значение двоичных данных.
	/// </summary>
	[DisplayName(typeof(Resources), nameof(BinaryValue), "Двоичные данные")]
	public sealed class BinaryValue : ComplexValue, ICloneable, IEquatable<BinaryValue>
	{
		#region Конструкторы

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public BinaryValue()
		{
			// Clear sets the field to the shared empty array, as the field initializer already
			// does.
			Clear();
		}

		/// <summary>
		/// Инициализирует экземпляр класса реальными данными.
		/// </summary>
		/// <param name="data">Реальные данные.</param>
		public BinaryValue(BinaryValueDto data)
		{
			_Value = data.Value;
		}

		#endregion

		#region Поля

		private Byte[] _Value = Array.Empty<Byte>();

		#endregion

		#region Методы

		///<inheritdoc/>
		public static BinaryValue FromByteArray(Byte[] data)
		{
			// The caller's array is stored as it is, with no header or version byte, so later
			// changes to that array show through this value.
			return new BinaryValue
			{
				_Value = data
			};
		}

		///<inheritdoc/>
		public static BinaryValue FromJson(String data)
		{
			var aDto = JsonSerializer.Deserialize<BinaryValueDto>(data);
			if ((aDto == null))
			{
				throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
			}
			return new BinaryValue(aDto);
		}

		#endregion

		#region Реализации

		/// <inheritdoc/>
		public Byte[] Value
		{
			get => _Value;
			set => _Value = value;
		}

		/// <inheritdoc/>
		public override void Clear()
		{
			_Value = Array.Empty<Byte>();
		}
		/// <inheritdoc/>
		public BinaryValue Clone()
		{
			// The array is copied, so changes to either instance's bytes do not reach the other.
			return new BinaryValue
			{
				_Value = (Byte[])_Value.Clone()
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
			Byte[] v;
			if (value is Byte[] bytes)
			{
				v = bytes;
			}
			else if (value is BinaryValue bVal)
			{
				v = bVal._Value;
			}
			else
			{
				return false;
			}
			switch (method)
			{
				case ComparisonMethod.Equals:
					// SequenceEqual requires equal lengths and equal bytes at every position;
					// ordering methods throw.
					return _Value.SequenceEqual(v);
				case ComparisonMethod.NotEquals:
					return !_Value.SequenceEqual(v);
				default:
					throw new UnsupportedComparisonMethodException(method);
			}
		}

		/// <inheritdoc/>
		public override Byte[] ToByteArray()
		{
			return _Value;
		}
		/// <inheritdoc/>
		public override String ToString()
		{
			// Format and culture play no part: bytes 1, 2, 3 give AQID, and an empty array gives
			// an empty string.
			return Convert.ToBase64String(_Value);
		}
		///<inheritdoc/>
		public override String ToString(String format, IFormatProvider formatProvider)
		{
			return Convert.ToBase64String(_Value);
		}

		/// <summary>
		/// Возвращает реальные данные значения.
		/// </summary>
		/// <returns>Реальные данные значения.</returns>
		public BinaryValueDto ToDto()
		{
			return new BinaryValueDto()
			{
				Value = (Byte[])_Value.Clone()
			};
		}
		///<inheritdoc/>
		public Boolean Equals(BinaryValue other)
		{
			return Compare(other, ComparisonMethod.Equals);
		}
		#endregion
	}
}
