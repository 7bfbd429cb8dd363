using System;
using System.Buffers;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Text.Json;
using Welletec.Data;
using Welletec.Extensions;

namespace Welletec.ComplexValues
{
	/// <summary>
	/// Предоставляет базовый класс для всех сложных значений.
	/// </summary>
	public abstract class ComplexValue : IFormattable, IEquatable<ComplexValue>
	{
		#region Поля

		private readonly Int32 _Hash;

		#endregion

		#region Конструкторы

		///<summary>
		///Инициализирует экземпляр класса.
		///</summary>
		protected ComplexValue()
		{
			// The hash depends only on the runtime type, since Equals requires the same type;
			// equal values therefore always share a hash code.
			_Hash = GetType().GetHashCode();
		}

		#endregion

		#region Методы

		///<inheritdoc/>
		public abstract void Clear();

		/// <inheritdoc/>
		public abstract Boolean Compare(Object value, ComparisonMethod method);

		/// <inheritdoc/>
		public abstract String ToString(String format, IFormatProvider formatProvider);

		/// <inheritdoc/>
		public abstract Byte[] ToByteArray();

		/// <inheritdoc/>
		public static Boolean operator !=(ComplexValue v1, ComplexValue v2)
		{
			return !(v1 == v2);
		}
		/// <inheritdoc/>
		public static Boolean operator ==(ComplexValue v1, ComplexValue v2)
		{
			if (v1 is null)
			{
				return v2 is null;
			}
			// Goes through Equals, which requires the same runtime type before calling Compare.
			return v1.Equals((Object)v2);
		}

		#endregion

		#region Реализации

		///<inheritdoc/>
		public virtual Boolean IsEmpty => false;

		///<inheritdoc/>
		Boolean IEquatable<ComplexValue>.Equals(ComplexValue other)
		{
			if (other == null)
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			// Exact type match keeps Compare from being handed a value of another kind.
			if (other.GetType() != GetType())
			{
				return false;
			}
			return Compare(other, ComparisonMethod.Equals);
		}
		///<inheritdoc/>
		public override Boolean Equals(Object obj)
		{
			return ((IEquatable<ComplexValue>)this).Equals(obj as ComplexValue);
		}
		///<inheritdoc/>
		public override Int32 GetHashCode()
		{
			return _Hash;
		}
		///<inheritdoc/>
		public String ToString(String format)
		{
			return ToString(format, Globals.DefaultToStringCulture);
		}

		internal static ComplexValueStringFormat EnsureFormat(String format)
		{
			if (String.IsNullOrEmpty(format))
			{
				return ComplexValueStringFormat.Tagged;
			}
			// "S1" is tested before "S" because every format containing "S1" also contains "S".
			if (format.Contains("S1"))
			{
				return ComplexValueStringFormat.SimpleWithBrackets;
			}
			if (format.Contains("S"))
			{
				return ComplexValueStringFormat.Simple;
			}
			return ComplexValueStringFormat.Tagged;
		}
		#endregion
	}
}
