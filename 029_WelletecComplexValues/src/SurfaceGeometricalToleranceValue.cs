using System;
using System.IO;
using System.Text;
using System.Text.Json;
using Welletec.Collections;
using Welletec.ComplexValues.DataModels;
using Welletec.Data;
using Welletec.Extensions;
using Welletec.Measurements;

namespace Welletec.ComplexValues
{
	/// <summary>
	/// Допуск формы и расположения поверхности.
	/// </summary>
	[DisplayName(typeof(ComplexValues.Resources), nameof(ComplexValues.Resources.SurfaceGeometricalToleranceValue), "Допуск формы и расположения поверхности")]
	public sealed class SurfaceGeometricalToleranceValue : ComplexValue, ICloneable, IEquatable<SurfaceGeometricalToleranceValue>
	{
		#region Constructors

		/// <summary>
		/// Инициализирует объект по умолчанию.
		/// </summary>
		public SurfaceGeometricalToleranceValue()
		{
		}

		/// <summary>
		/// Инициализирует объект из DTO-объекта.
		/// </summary>
		/// <param name="data">DTO-объект.</param>
		public SurfaceGeometricalToleranceValue(SurfaceGeometricalToleranceValueDto data)
		{
			// Strings from the DTO fall back to empty. The numeric fields are copied as they are,
			// so a DTO without plane types gives whatever default the DTO declares, not the -1
			// used here.
			_TextBefore = data.TextBefore ?? string.Empty;
			_ToleranceType = data.ToleranceType;
			_TextBeforeValue = data.TextBeforeValue ?? string.Empty;
			_Value = data.Value;
			_AdditionalValue = data.AdditionalValue;
			_TextAfterValue = data.TextAfterValue ?? string.Empty;
			_RestrictedLength = data.RestrictedLength ?? string.Empty;
			_Datum = data.Datum ?? string.Empty;
			_FirstPlaneType = data.FirstPlaneType;
			_FirstPlaneOrientation = data.FirstPlaneOrientation ?? string.Empty;
			_FirstPlaneDatum = data.FirstPlaneDatum ?? string.Empty;
			_SecondPlaneType = data.SecondPlaneType;
			_SecondPlaneOrientation = data.SecondPlaneOrientation ?? string.Empty;
			_SecondPlaneDatum = data.SecondPlaneDatum ?? string.Empty;
			_TextAfter = data.TextAfter ?? string.Empty;
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Текст перед значениями допуска.
		/// </summary>
		public string TextBefore
		{
			get => _TextBefore;
			set => _TextBefore = value ?? string.Empty;
		}

		/// <summary>
		/// Тип допуска.
		/// </summary>
		public int ToleranceType
		{
			get => _ToleranceType;
			set => _ToleranceType = value;
		}

		/// <summary>
		/// Текст перед значением допуска.
		/// </summary>
		public string TextBeforeValue
		{
			get => _TextBeforeValue;
			set => _TextBeforeValue = value ?? string.Empty;
		}

		/// <summary>
		/// Значение допуска.
		/// </summary>
		public double Value
		{
			get => _Value;
			set => _Value = value;
		}

		/// <summary>
		/// Второе значание допуска.
		/// </summary>
		public double AdditionalValue
		{
			get => _AdditionalValue;
			set => _AdditionalValue = value;
		}

		/// <summary>
		/// Текст после значения допуска.
		/// </summary>
		public string TextAfterValue
		{
			get => _TextAfterValue;
			set => _TextAfterValue = value ?? string.Empty;
		}

		/// <summary>
		/// Ограничение длины.
		/// </summary>
		public string RestrictedLength
		{
			get => _RestrictedLength;
			set => _RestrictedLength = value ?? string.Empty;
		}

		/// <summary>
		/// База/для формы.
		/// </summary>
		public string Datum
		{
			get => _Datum;
			set => _Datum = value ?? string.Empty;
		}

		/// <summary>
		/// Тип первой плоскости.
		/// </summary>
		public int FirstPlaneType
		{
			get => _FirstPlaneType;
			set => _FirstPlaneType = value;
		}

		/// <summary>
		/// Ориентация первой плоскости.
		/// </summary>
		public string FirstPlaneOrientation
		{
			get => _FirstPlaneOrientation;
			set => _FirstPlaneOrientation = value ?? string.Empty;
		}

		/// <summary>
		/// База первой плоскости.
		/// </summary>
		public string FirstPlaneDatum
		{
			get => _FirstPlaneDatum;
			set => _FirstPlaneDatum = value ?? string.Empty;
		}

		/// <summary>
		/// Тип второй плоскости.
		/// </summary>
		public int SecondPlaneType
		{
			get => _SecondPlaneType;
			set => _SecondPlaneType = value;
		}

		/// <summary>
		/// Ориентация второй плоскости.
		/// </summary>
		public string SecondPlaneOrientation
		{
			get => _SecondPlaneOrientation;
			set => _SecondPlaneOrientation = value ?? string.Empty;
		}

		/// <summary>
		/// База второй плоскости.
		/// </summary>
		public string SecondPlaneDatum
		{
			get => _SecondPlaneDatum;
			set => _SecondPlaneDatum = value ?? string.Empty;
		}

		/// <summary>
		/// Текст после допуска отклонения формы и расположения поверхности.
		/// </summary>
		public string TextAfter
		{
			get => _TextAfter;
			set => _TextAfter = value ?? string.Empty;
		}

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Создаёт объект из бинарных данных.
		/// </summary>
		/// <param name="data">Бинарные данные.</param>
		/// <returns>Объект.</returns>
		public static SurfaceGeometricalToleranceValue FromByteArray(byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException(nameof(data));
			var result = new SurfaceGeometricalToleranceValue();
			using (var mem = new MemoryStream(data))
			using (var reader = new BinaryReader(mem, Encoding.UTF8))
			{
				try
				{
					// Layout version 1: two doubles, then strings and Int32s in a fixed order that
					// must match ToByteArray exactly. Any other version byte is rejected.
					var ver = reader.ReadByte();
					if (ver != 1)
						throw new UnsupportedVersionException();
					// The field order here differs from the property order: both values come
					// first. Reordering either side breaks round trips of stored data.
					result._Value = reader.ReadDouble();
					result._AdditionalValue = reader.ReadDouble();
					result._TextBefore = reader.ReadString();
					result._ToleranceType = reader.ReadInt32();
					result._TextBeforeValue = reader.ReadString();
					result._TextAfterValue = reader.ReadString();
					result._RestrictedLength = reader.ReadString();
					result._Datum = reader.ReadString();
					result._FirstPlaneType = reader.ReadInt32();
					result._FirstPlaneOrientation = reader.ReadString();
					result._FirstPlaneDatum = reader.ReadString();
					result._SecondPlaneType = reader.ReadInt32();
					result._SecondPlaneOrientation = reader.ReadString();
					result._SecondPlaneDatum = reader.ReadString();
					result._TextAfter = reader.ReadString();
				}
				catch (Exception ex)
				{
					// Truncated data and version mismatches are both reported as one format error,
					// with the cause kept as the inner exception.
					throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported, ex);
				}
				return result;
			}
		}

		/// <summary>
		/// Создаёт объект из данных JSON.
		/// </summary>
		/// <param name="data">Данные JSON.</param>
		/// <returns>Объект.</returns>
		public static SurfaceGeometricalToleranceValue FromJson(string data)
		{
			var dto = JsonSerializer.Deserialize<SurfaceGeometricalToleranceValueDto>(data);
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
			_TextBefore = string.Empty;
			_ToleranceType = 0;
			_TextBeforeValue = string.Empty;
			_Value = 0;
			_AdditionalValue = 0;
			_TextAfterValue = string.Empty;
			_RestrictedLength = string.Empty;
			_Datum = string.Empty;
			// A plane type of -1 means the plane is absent, and ToString then leaves out its
			// block. Clearing to 0 would render an empty plane frame.
			_FirstPlaneType = -1;
			_FirstPlaneOrientation = string.Empty;
			_FirstPlaneDatum = string.Empty;
			_SecondPlaneType = -1;
			_SecondPlaneOrientation = string.Empty;
			_SecondPlaneDatum = string.Empty;
			_TextAfter = string.Empty;
		}

		/// <summary>
		/// Создаёт копию объекта.
		/// </summary>
		/// <returns>Копия объекта.</returns>
		public SurfaceGeometricalToleranceValue Clone()
		{
			return new SurfaceGeometricalToleranceValue
			{
				_TextBefore = _TextBefore,
				_ToleranceType = _ToleranceType,
				_TextBeforeValue = _TextBeforeValue,
				_Value = _Value,
				_AdditionalValue = _AdditionalValue,
				_TextAfterValue = _TextAfterValue,
				_RestrictedLength = _RestrictedLength,
				_Datum = _Datum,
				_FirstPlaneType = _FirstPlaneType,
				_FirstPlaneOrientation = _FirstPlaneOrientation,
				_FirstPlaneDatum = _FirstPlaneDatum,
				_SecondPlaneType = _SecondPlaneType,
				_SecondPlaneOrientation = _SecondPlaneOrientation,
				_SecondPlaneDatum = _SecondPlaneDatum,
				_TextAfter = _TextAfter
			};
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
			// A bare double is compared against Value only. Every other field is ignored.
			if (value is double doubleValue)
				return Compare(doubleValue, method);
			if (value is SurfaceGeometricalToleranceValue sgo)
				return Compare(sgo, method);
			// Types other than double and this class never match, even under NotEquals.
			return false;
		}

		/// <summary>
		/// Преобразует объект в бинарные данные.
		/// </summary>
		/// <returns>Бинарные данные.</returns>
		public override byte[] ToByteArray()
		{
			using (var mem = new MemoryStream())
			using (var writer = new BinaryWriter(mem, Encoding.UTF8))
			{
				// The version byte must stay in step with the check in FromByteArray.
				writer.Write((byte)1);
				writer.Write(_Value);
				writer.Write(_AdditionalValue);
				writer.Write(_TextBefore);
				writer.Write(_ToleranceType);
				writer.Write(_TextBeforeValue);
				writer.Write(_TextAfterValue);
				writer.Write(_RestrictedLength);
				writer.Write(_Datum);
				writer.Write(_FirstPlaneType);
				writer.Write(_FirstPlaneOrientation);
				writer.Write(_FirstPlaneDatum);
				writer.Write(_SecondPlaneType);
				writer.Write(_SecondPlaneOrientation);
				writer.Write(_SecondPlaneDatum);
				writer.Write(_TextAfter);

				// Flush before ToArray so that bytes still buffered by the writer are included.
				writer.Flush();
				return mem.ToArray();
			}
		}

		/// <summary>
		/// Возвращает строковое представление значения объекта.
		/// </summary>
		/// <returns>Строковое представление значения объекта.</returns>
		public override string ToString()
		{
			return ToString(string.Empty, Globals.DefaultToStringCulture);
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
			if (formatProvider == null)
				formatProvider = Globals.DefaultToStringCulture;

			// Any format other than Default renders plain brackets with "|" dividers. Default
			// renders framed markup tags.
			var simpleFormat = EnsureFormat(format) != ComplexValueStringFormat.Tagged;
			var divider = simpleFormat ? "|" : "</rect><!rect>";

			string PlaneDataToStr(int planeType, string planeOrientation, string planeDatum)
			{
				// -1 marks an absent plane and gives an empty string, which the caller skips.
				if (planeType == -1)
					return string.Empty;

				var result = new StringBuilder();
				result.Append(simpleFormat ? "\u00A0<[" : "\u00A0<!ltrect>");
				result.Append(planeOrientation);
				// Type 1 closes the plane block with the right-rounded frame, or "]>" in plain
				// text. Any other non-negative type closes it with a plain rectangle.
				var isStart = planeType == 1;
				if (simpleFormat)
					result.Append(divider);
				else
					result.Append(isStart ? "</ltrect><!rtrect>" : "</ltrect><!rect>");
				result.Append(planeDatum);
				if (simpleFormat)
					result.Append(isStart ? "]>" : "]");
				else
					result.Append(isStart ? "</rtrect>" : "</rect>");
				return result.ToString();
			}

			var sb = new StringBuilder();;
			if (!string.IsNullOrEmpty(_TextBefore))
				sb.Append(_TextBefore);
			sb.Append(simpleFormat ? "[" : "<!rect>");
			// Type 0, or any out-of-range type, renders no symbol and no divider. Types start at
			// 1: type 1 maps to index 0.
			if (_ToleranceType > 0 && _ToleranceType <= _ToleranceTypeSymbols.Length)
			{
				sb.Append(_ToleranceTypeSymbols[_ToleranceType - 1]);
				sb.Append(divider);
			}
			if (!string.IsNullOrEmpty(_TextBeforeValue))
				sb.Append(_TextBeforeValue);
			sb.Append(_Value.ToString(formatProvider));
			// Zero means no second value. For example, Value 0.1 and AdditionalValue 0.2 render as
			// "0.1-0.2".
			if (_AdditionalValue != 0)
			{
				sb.Append('-');
				sb.Append(_AdditionalValue.ToString(formatProvider));
			}
			if (!string.IsNullOrEmpty(_TextAfterValue))
				sb.Append(_TextAfterValue);
			if (!string.IsNullOrEmpty(_RestrictedLength))
			{
				sb.Append('/');
				sb.Append(_RestrictedLength);
			}
			if (!string.IsNullOrEmpty(_Datum))
			{
				sb.Append(divider);
				// Each ";" in the datum starts a new cell, and commas are dropped. For example,
				// "A;B,C" renders as "A|BC" in plain text.
				sb.Append(_Datum.Replace(";", divider, StringComparison.Ordinal).Replace(",", string.Empty, StringComparison.Ordinal));
			}
			sb.Append(simpleFormat ? "]" : "</rect>");
			var plane = PlaneDataToStr(_FirstPlaneType, _FirstPlaneOrientation, _FirstPlaneDatum);
			if (!string.IsNullOrEmpty(plane))
				sb.Append(plane);
			plane = PlaneDataToStr(_SecondPlaneType, _SecondPlaneOrientation, _SecondPlaneDatum);
			if (!string.IsNullOrEmpty(plane))
				sb.Append(plane);
			if (!string.IsNullOrEmpty(_TextAfter))
				sb.Append(_TextAfter);
			return sb.ToString();
		}

		#endregion Inherited Methods

		#region Internal data

		/// <summary>
		/// Текст перед значениями допуска.
		/// </summary>
		private string _TextBefore = string.Empty;

		/// <summary>
		/// Тип допуска.
		/// </summary>
		private int _ToleranceType = 0;

		/// <summary>
		/// Текст перед значением допуска.
		/// </summary>
		private string _TextBeforeValue = string.Empty;

		/// <summary>
		/// Значение допуска.
		/// </summary>
		private double _Value = 0.0;

		/// <summary>
		/// Второе значание допуска.
		/// </summary>
		private double _AdditionalValue = 0.0;

		/// <summary>
		/// Текст после значения допуска.
		/// </summary>
		private string _TextAfterValue = string.Empty;

		/// <summary>
		/// Ограничение длины.
		/// </summary>
		private string _RestrictedLength = string.Empty;

		/// <summary>
		/// База/для формы.
		/// </summary>
		private string _Datum = string.Empty;

		/// <summary>
		/// Тип первой плоскости.
		/// </summary>
		private int _FirstPlaneType = -1;

		/// <summary>
		/// Ориентация первой плоскости.
		/// </summary>
		private string _FirstPlaneOrientation = string.Empty;

		/// <summary>
		/// База первой плоскости.
		/// </summary>
		private string _FirstPlaneDatum = string.Empty;

		/// <summary>
		/// Тип второй плоскости.
		/// </summary>
		private int _SecondPlaneType = -1;

		/// <summary>
		/// Ориентация второй плоскости.
		/// </summary>
		private string _SecondPlaneOrientation = string.Empty;

		/// <summary>
		/// База второй плоскости.
		/// </summary>
		private string _SecondPlaneDatum = string.Empty;

		/// <summary>
		/// Текст после допуска отклонения формы и расположения поверхности.
		/// </summary>
		private string _TextAfter = string.Empty;

		#endregion Internal data

		/// <summary>
		/// Indexed by tolerance type minus one, so the order of entries is part of the stored
		/// meaning. Several types deliberately share one glyph.
		/// </summary>
		static readonly char[] _ToleranceTypeSymbols =
		{
			'⏤', //StraightnessSymbols
			'⏥', //FlatnessSymbols
			'○', //CircularityRoundnessSymbols
			'⌭', //CylindricitySymbols
			'\uE004', //ProfileAnyLineSymbols
			'⫽', //ParallelismSymbols
			'⏊', //PerpendicularitySymbols
			'∠', //AngularitySymbols
			'◎', //PositionalLocalSymbols
			'⌯', //PositionalSymbols
			'⌖', //PositionSymbols
			'╳', //SymmetrySymbols
			'↗', //CircularToothRunoutSymbols
			'↗', //TotalToothRunoutSymbols
			'↗', //CircularThreadRunoutSymbols
			'⌰', //ProfileAnySurfaceSymbols
			'⌰', //ProfileAllOverSymbols
			'⌒', //ProfielAnyLineTwoLimitsSymbols
			'⌓', //ProfileAnySurfaceTwoLimitsSymbols
			'↗', //DirectionalTotalRunoutSymbols
			'⌰'  //ProfileAllOverTwoLimitsSymbols
		};

		#region DTO

		/// <summary>
		/// Конвертирует объект в DTO-объект.
		/// </summary>
		/// <returns>DTO-объект.</returns>
		public SurfaceGeometricalToleranceValueDto ToDto() => new()
		{
			TextBefore = _TextBefore,
			ToleranceType = _ToleranceType,
			TextBeforeValue = _TextBeforeValue,
			Value = _Value,
			AdditionalValue = _AdditionalValue,
			TextAfterValue = _TextAfterValue,
			RestrictedLength = _RestrictedLength,
			Datum = _Datum,
			FirstPlaneType = _FirstPlaneType,
			FirstPlaneOrientation = _FirstPlaneOrientation,
			FirstPlaneDatum = _FirstPlaneDatum,
			SecondPlaneType = _SecondPlaneType,
			SecondPlaneOrientation = _SecondPlaneOrientation,
			SecondPlaneDatum = _SecondPlaneDatum,
			TextAfter = _TextAfter
		};

		#endregion DTO

		#region IEquatable

		/// <summary>
		/// Индикатор равенства другому объекту того же типа.
		/// </summary>
		/// <param name="other">Объект для сравнения с данным объектом.</param>
		/// <returns>Результат сравнения.</returns>
		public bool Equals(SurfaceGeometricalToleranceValue? other)
		{
			return Compare(other, ComparisonMethod.Equals);
		}

		#endregion IEquatable

		#region Compare

		/// <summary>
		/// Ordering methods use the raw values. Only the equality methods use AlmostEquals.
		/// </summary>
		private bool Compare(double value, ComparisonMethod method)
		{
			var result = method switch
			{
				ComparisonMethod.Equals => _Value.AlmostEquals(value),
				ComparisonMethod.NotEquals => !_Value.AlmostEquals(value),
				ComparisonMethod.Less => _Value < value,
				ComparisonMethod.LessOrEquals => _Value <= value,
				ComparisonMethod.Greater => _Value > value,
				ComparisonMethod.GreaterOrEquals => _Value >= value,
				_ => throw new UnsupportedComparisonMethodException(method),
			};
			return result;
		}

		private bool Compare(SurfaceGeometricalToleranceValue? value, ComparisonMethod method)
		{
			if (value == null)
				return false;
			// The doubles are compared with AlmostEquals and all strings ordinally. Only Equals and
			// NotEquals are allowed for whole-object comparison.
			var res = _Value.AlmostEquals(value._Value)
				&& _AdditionalValue.AlmostEquals(value._AdditionalValue)
				&& _ToleranceType == value._ToleranceType
				&& _FirstPlaneType == value._FirstPlaneType
				&& _SecondPlaneType == value._SecondPlaneType
				&& string.CompareOrdinal(_TextBeforeValue, value._TextBeforeValue) == 0
				&& string.CompareOrdinal(_TextAfterValue, value._TextAfterValue) == 0
				&& string.CompareOrdinal(_RestrictedLength, value._RestrictedLength) == 0
				&& string.CompareOrdinal(_Datum, value._Datum) == 0
				&& string.CompareOrdinal(_FirstPlaneOrientation, value._FirstPlaneOrientation) == 0
				&& string.CompareOrdinal(_FirstPlaneDatum, value._FirstPlaneDatum) == 0
				&& string.CompareOrdinal(_SecondPlaneOrientation, value._SecondPlaneOrientation) == 0
				&& string.CompareOrdinal(_SecondPlaneDatum, value._SecondPlaneDatum) == 0
				&& string.CompareOrdinal(_TextBefore, value._TextBefore) == 0
				&& string.CompareOrdinal(_TextAfter, value._TextAfter) == 0;
			return method switch
			{
				ComparisonMethod.Equals => res,
				ComparisonMethod.NotEquals => !res,
				_ => throw new UnsupportedComparisonMethodException(method),
			};
		}

		#endregion Compare
	}
}
