/*
 * Converts between the report builder's typed complex values and plain .NET objects, and renders
 * them as report text. ToReportString uses HasDefaultNominal to blank out empty and zero-like
 * values, then wraps non-text values in tagged text. GetComplexValueNominal and
 * SetComplexValueNominal map each value type to one underlying field and unwrap VariantValue
 * recursively. The setter passes the incoming object through a ConvertTo helper, which turns null
 * into a zero-like result and falls back to a reflective System.Convert call for the types in
 * IsSimpleManagedType. Failed conversions surface as ArgumentException.
 */
using System;
using System.Globalization;

using Welletec.ComplexValues;
using Welletec.Extensions;

namespace Welletec.Reports.Builder
{
	/// <summary>
	/// Предоставляет методы расширения для работы со значениями атрибутов.
	/// </summary>
	public static class ComplexValueExtensions
	{
		/// <summary>
		/// Создает копию комплексного значения.
		/// </summary>
		/// <param name="complexValue">Комплексное значение.</param>
		/// <returns>Копия значения.</returns>
		public static ComplexValue Clone(this ComplexValue complexValue)
		{
			return ComplexValueFactory.CreateCopy(complexValue);
		}

		/// <summary>
		/// Gets the string representation of the value.
		/// </summary>
		/// <param name="complexValue">Value.</param>
		/// <param name="format">A format string.</param>
		/// <returns>The string representation.</returns>
		[Obsolete("Пользоваться ToString(format) только для файлов шаблонов", false)]
		public static string ToReportString(this ComplexValue complexValue, string format)
		{
			// Zero-like values print as nothing: an IntegerValue of 0 or a DoubleValue within
			// AlmostEquals of 0 yields "". A BooleanValue never counts as default, so false is
			// still printed.
			if (complexValue.IsEmpty || HasDefaultNominal(complexValue))
			{
				return string.Empty;
			}

			// Text-like values, including a VariantValue holding text or string, are returned as
			// formatted, without the tagged-text wrapper.
			if (complexValue is TextValue || complexValue is StringValue ||
				complexValue is VariantValue { ValueType: ComplexValueType.Text } ||
				complexValue is VariantValue { ValueType: ComplexValueType.String })
			{
				return complexValue.ToString(format);
			}

			// Dates ignore the format argument and use the short date pattern of the current
			// culture.
			var result = complexValue is DateTimeValue dt
				? dt.Value.ToString("d")
				: complexValue.ToString(format);

			// The formatted value becomes a single run between an opening and a closing
			// Unbreakable decorator, added in the order begin, run, end.
			var taggedText = new TaggedText
			{
				Elements = { new TaggedTextDecorator { Shape = TaggedTextDecoratorShape.Unbreakable, IsBegin = true } }
			};
			taggedText.Elements.Add(new TaggedTextRun { Text = result });
			taggedText.Elements.Add(new TaggedTextDecorator { Shape = TaggedTextDecoratorShape.Unbreakable, IsBegin = false });

			return taggedText.ToString();
		}

		
		/// <summary>
		/// Returns true when the value is empty or its main field is zero, null or empty.
		/// VariantValue defers to its inner value, and RoughnessValue checks whichever of Ra or Rz
		/// UseRa selects. A type not listed here throws rather than returning false.
		/// </summary>
		internal static bool HasDefaultNominal(this ComplexValue complexValue)
		{
			if (complexValue.IsEmpty)
			{
				return true;
			}

			return complexValue switch
			{
				IntegerValue intValue => 0 == intValue.Value,
				DoubleValue doubleValue => doubleValue.Value.AlmostEquals(0),
				StringValue stringValue => string.IsNullOrEmpty(stringValue.Value),
				TextValue textValue => string.IsNullOrEmpty(textValue.Value),
				BooleanValue => false,
				DateTimeValue dateTimeValue => dateTimeValue.Value == default(DateTime),
				VariantValue variantValue => HasDefaultNominal(variantValue.Value),
				BinaryValue binaryValue => binaryValue.Value is null || !binaryValue.Value.Any(),
				FileValue fileValue => fileValue.IsEmpty,
				DimensionValue dimensionValue => dimensionValue.Value.AlmostEquals(0),
				RoughnessValue roughnessValue => roughnessValue.UseRa ? roughnessValue.Ra.AlmostEquals(0) : roughnessValue.Rz.AlmostEquals(0),
				AngleValue angleValue => angleValue.Value.AlmostEquals(0),
				MarkerValue markerValue => 0 == markerValue.Value,
				ThreadValue threadValue => threadValue.Diameter.AlmostEquals(0),
				UnknownValue unknownValue => unknownValue.IsEmpty,
				IdentifiersSetValue identifiersSetValue => string.IsNullOrEmpty(identifiersSetValue.ToString()),
				ImageValue imageValue => imageValue.IsEmpty,
				GeometricalToleranceValue geometricalToleranceValue => geometricalToleranceValue.Value.AlmostEquals(0),
				MeasurandValue measurandValue => measurandValue.Value.AlmostEquals(0),
				ReferenceValue referenceValue => referenceValue.IsEmpty,
				_ => throw new ArgumentNullException(nameof(complexValue))
			};
		}

		/// <summary>
		/// Extracts the one field that stands for the value, boxed as its natural type, e.g. int
		/// for IntegerValue or Guid for FileValue; null and unlisted types give null.
		/// GetValueOrDefault requires an exact runtime type match, so the boxed type matters.
		/// </summary>
		internal static object GetComplexValueNominal(this ComplexValue complexValue)
		{
			return complexValue switch
			{
				null => null,
				IntegerValue intValue => intValue.Value,
				DoubleValue doubleValue => doubleValue.Value,
				StringValue stringValue => stringValue.Value,
				TextValue textValue => textValue.Value,
				BooleanValue booleanValue => booleanValue.Value,
				DateTimeValue dateTimeValue => dateTimeValue.Value,
				VariantValue variantValue => GetComplexValueNominal(variantValue.Value),
				BinaryValue binaryValue => binaryValue.Value,
				FileValue fileValue => fileValue.LinkedFileId,
				DimensionValue dimensionValue => dimensionValue.Value,
				RoughnessValue roughnessValue => roughnessValue.UseRa ? roughnessValue.Ra : roughnessValue.Rz,
				AngleValue angleValue => angleValue.Value,
				MarkerValue markerValue => markerValue.Value,
				ThreadValue threadValue => threadValue.Diameter,
				IdentifiersSetValue identifiersSetValue => identifiersSetValue.ToString(),
				GeometricalToleranceValue geometricalToleranceValue => geometricalToleranceValue.Value,
				MeasurandValue measurandValue => measurandValue.Value,
				_ => null
			};
		}

		/// <summary>
		/// Writes an object into the same field GetComplexValueNominal reads, converting it first.
		/// A null value stores the zero-like result, such as 0, "" or Guid.Empty.
		/// </summary>
		internal static void SetComplexValueNominal(this ComplexValue complexValue, object value)
		{
			if (complexValue == null)
			{
				throw new ArgumentNullException(nameof(complexValue));
			}

			switch (complexValue)
			{
				case IntegerValue intValue:
					intValue.Value = ConvertToInteger(value);
					break;
				case DoubleValue doubleValue:
					doubleValue.Value = ConvertToDouble(value);
					break;
				case StringValue stringValue:
					stringValue.Value = ConvertToString(value);
					break;
				case TextValue textValue:
					textValue.Value = ConvertToString(value);
					break;
				case BooleanValue booleanValue:
					booleanValue.Value = ConvertToBoolean(value);
					break;
				case DateTimeValue dateTimeValue:
					dateTimeValue.Value = ConvertToDateTime(value);
					break;
				case VariantValue variantValue:
					// The inner value's type decides the conversion; a null inner value hits the
					// null check above and throws.
					SetComplexValueNominal(variantValue.Value, value);
					break;
				case BinaryValue binaryValue:
					binaryValue.Value = ConvertToBinary(value);
					break;
				case FileValue fileValue:
					fileValue.LinkedFileId = ConvertToGuid(value);
					break;
				case DimensionValue dimensionValue:
					dimensionValue.Value = ConvertToDouble(value);
					break;
				case RoughnessValue roughnessValue:
					if (roughnessValue.UseRa)
					{
						roughnessValue.Ra = ConvertToDouble(value);
					}
					else
					{
						roughnessValue.Rz = ConvertToDouble(value);
					}
					break;
				case AngleValue angleValue:
					angleValue.Value = ConvertToDouble(value);
					break;
				case MarkerValue markerValue:
					markerValue.Value = ConvertToInteger(value);
					break;
				case ThreadValue threadValue:
					threadValue.Diameter = ConvertToDouble(value);
					break;
				case GeometricalToleranceValue geometricalToleranceValue:
					geometricalToleranceValue.Value = ConvertToDouble(value);
					break;
				case MeasurandValue measurandValue:
					measurandValue.Value = ConvertToDouble(value);
					break;
				case IdentifiersSetValue:
					// TrySetValue catches this exception and reports false.
					throw new NotSupportedException();
				// Other types, such as ImageValue or ReferenceValue, are left unchanged without
				// error.
				default:
					break;
			}
		}

		/// <summary>
		/// Null gives an empty array, and an existing byte array is stored as is.
		/// </summary>
		private static byte[] ConvertToBinary(object value)
		{
			if (value is null)
			{
				return Array.Empty<byte>();
			}
			if (value is byte[] bytes)
			{
				return bytes;
			}

			var type = value.GetType();
			if (type == typeof(string))
			{
				// Strings are encoded as UTF-16 little-endian, so "ab" becomes four bytes.
				return System.Text.Encoding.Unicode.GetBytes((string)value);
			}

			if (type == typeof(int))
			{
				// BitConverter uses the machine's byte order; an int gives 4 bytes, and a long or
				// double gives 8.
				return BitConverter.GetBytes((int)value);
			}

			if (type == typeof(long))
			{
				return BitConverter.GetBytes((long)value);
			}

			if (type == typeof(double))
			{
				return BitConverter.GetBytes((double)value);
			}

			if (type == typeof(DateTime))
			{
				// Dates are stored in the 8-byte ToBinary form, which ConvertToDateTime reads back
				// from a long with FromBinary.
				return BitConverter.GetBytes(((DateTime)value).ToBinary());
			}

			throw new ArgumentException(string.Format(Resources.Converting_ToByteArrayNotSupported, type.Name));
		}

		/// <summary>
		/// Simple types go through System.Convert.ToBoolean with the invariant culture, so "True"
		/// or a nonzero int gives true. A string such as "yes" raises ArgumentException quoting the
		/// value.
		/// </summary>
		private static bool ConvertToBoolean(object value)
		{
			if (value is null)
			{
				return false;
			}

			if (value is bool boolean)
			{
				return boolean;
			}

			var type = value.GetType();
			if (IsSimpleManagedType(type))
			{
				try
				{
					return (bool)Convert("ToBoolean", value);
				}
				catch (Exception)
				{
					throw new ArgumentException(string.Format(Resources.Converting_ToBooleanNotSupported, $"'{value}'"));
				}
			}

			if (type == typeof(DateTime))
			{
				// A date counts as true when it is not later than the current local time.
				return (DateTime)value <= DateTime.Now;
			}

			throw new ArgumentException(string.Format(Resources.Converting_ToBooleanNotSupported, type.Name));
		}

		/// <summary>
		/// An int or double is read as an OLE Automation date, and a long as the ToBinary form that
		/// ConvertToBinary writes. A string is parsed with the invariant culture and adjusted to
		/// UTC. Any other type, or an unparsable string, throws.
		/// </summary>
		private static DateTime ConvertToDateTime(object value)
		{
			if (value is null)
			{
				return DateTimeValue.EmptyValue;
			}

			if (value is DateTime dateTime)
			{
				return dateTime;
			}

			var type = value.GetType();
			if (type == typeof(int))
			{
				return DateTime.FromOADate(System.Convert.ToDouble((int)value));
			}

			if (type == typeof(long))
			{
				return DateTime.FromBinary((long)value);
			}

			if (type == typeof(double))
			{
				return DateTime.FromOADate((double)value);
			}

			if (type == typeof(string) && DateTime.TryParse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dateTime))
			{
				return dateTime;
			}

			throw new ArgumentException(string.Format(Resources.Converting_ToDateTimeNotSupported, type.Name));
		}

		/// <summary>
		/// Null and "" give 0, and a DateTime becomes its OLE Automation number. Simple types use
		/// the invariant culture, so "1.5" gives 1.5 under any current culture. Types outside
		/// IsSimpleManagedType, such as long or decimal, throw.
		/// </summary>
		private static double ConvertToDouble(object value)
		{
			if (value is null)
			{
				return 0d;
			}

			if (value is double @double)
			{
				return @double;
			}

			var type = value.GetType();
			if (type == typeof(string) && (string)value == string.Empty)
			{
				return 0;
			}

			if (type == typeof(DateTime))
			{
				var dateTime = (DateTime)value;
				return dateTime.ToOADate();
			}

			if (IsSimpleManagedType(type))
			{
				try
				{
					return (double)Convert("ToDouble", value);
				}
				catch (Exception)
				{
					throw new ArgumentException(string.Format(Resources.Converting_ToDoubleNotSupported, $"'{value}'"));
				}
			}

			throw new ArgumentException(string.Format(Resources.Converting_ToDoubleNotSupported, type.Name));
		}

		private static int ConvertToInteger(object value)
		{
			if (value is null)
			{
				return 0;
			}

			if (value is int number)
			{
				return number;
			}

			var type = value.GetType();
			if (type == typeof(string) && (string)value == string.Empty)
			{
				return 0;
			}

			if (type == typeof(DateTime))
			{
				var dateTime = (DateTime)value;
				// The fractional part, the time of day, is truncated away.
				return (int)dateTime.ToOADate();
			}

			if (IsSimpleManagedType(type))
			{
				try
				{
					// System.Convert.ToInt32 rounds halves to even, so 2.5 becomes 2. Out-of-range
					// or non-numeric input is rethrown as ArgumentException.
					return (int)Convert("ToInt32", value);
				}
				catch (Exception)
				{
					throw new ArgumentException(string.Format(Resources.Converting_ToIntegerNotSupported, $"'{value}'"));
				}
			}

			throw new ArgumentException(string.Format(Resources.Converting_ToIntegerNotSupported, type.Name));
		}

		/// <summary>
		/// This helper never throws. Simple types and DateTime are formatted with the invariant
		/// culture, so 1.5 becomes "1.5"; other objects use their own ToString.
		/// </summary>
		private static string ConvertToString(object value)
		{
			if (value is null)
			{
				return string.Empty;
			}

			var type = value.GetType();
			return IsSimpleManagedType(type) || type == typeof(DateTime)
				? System.Convert.ToString(value, CultureInfo.InvariantCulture)
				: value.ToString();
		}

		/// <summary>
		/// Strings must pass Guid.TryParse. A byte array is accepted only at exactly 16 bytes, the
		/// length FileValue.ToByteArray produces.
		/// </summary>
		private static Guid ConvertToGuid(object value)
		{
			if (value is null)
			{
				return Guid.Empty;
			}

			if (value is Guid guid)
			{
				return guid;
			}

			var type = value.GetType();
			if (type == typeof(string))
			{
				if (Guid.TryParse((string)value, out guid))
				{
					return guid;
				}
				throw new ArgumentException(string.Format(Resources.Converting_ToGuidNotSupported, (string)value));
			}

			if (value is byte[] bytes && bytes.Length == 16)
			{
				return new System.Guid(bytes);
			}

			throw new ArgumentException(string.Format(Resources.Converting_ToGuidNotSupported, type.Name));
		}

		/// <summary>
		/// Looks up a System.Convert method by name through reflection. It first tries the overload
		/// that takes the value's runtime type plus an IFormatProvider and passes the invariant
		/// culture, then falls back to the single-argument overload. Exceptions from the call are
		/// rethrown as ArgumentException carrying the caught exception's message.
		/// </summary>
		private static object Convert(string method, object value)
		{
			var convertType = typeof(Convert);

			System.Reflection.MethodInfo methodInfo;
			if (value is not null)
			{
				methodInfo = convertType.GetMethod(method, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, null, new Type[] { value.GetType(), typeof(System.IFormatProvider) }, null);
			}
			else
			{
				methodInfo = convertType.GetMethod(method, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, null, new Type[] { typeof(object), typeof(System.IFormatProvider) }, null);
			}

			object returnedValue;
			if (methodInfo != null)
			{
				try
				{
					returnedValue = methodInfo.Invoke(null, new object[] { value, CultureInfo.InvariantCulture });
				}
				catch (Exception ex)
				{
					throw new ArgumentException(ex.Message);
				}
			}
			else
			{
				if (value is not null)
				{
					methodInfo = convertType.GetMethod(method, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, null, new Type[] { value.GetType() }, null);
				}
				else
				{
					methodInfo = convertType.GetMethod(method, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, null, new Type[] { typeof(object) }, null);
				}

				if (methodInfo is not null)
				{
					try
					{
						returnedValue = methodInfo.Invoke(null, new object[] { value });
					}
					catch (Exception ex)
					{
						throw new ArgumentException(ex.Message);
					}
				}
				else
				{
					throw new ArgumentException("Не удалось метод преобразования.");
				}
			}

			return returnedValue;
		}

		/// <summary>
		/// Only these types reach the reflective path. Others, such as long, decimal or DateTime,
		/// must have an explicit branch in the calling helper or they are rejected.
		/// </summary>
		private static bool IsSimpleManagedType(Type type) =>
			type == typeof(int) ||
			type == typeof(uint) ||
			type == typeof(short) ||
			type == typeof(ushort) ||
			type == typeof(double) ||
			type == typeof(float) ||
			type == typeof(bool) ||
			type == typeof(string);
	}
}
