using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

using Welletec.Extensions;

namespace Welletec
{
	/// <summary>
	///     Неизменяемый угол, представленный в виде минут и секунд,
	///     а так же в виде числа графусов и значением угла в радианах.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ShortAngleConverter))]
	public sealed class ShortAngle : IEquatable<ShortAngle>, IEquatable<double>, IFormattable
	{
		/// <summary>
		///     <see cref="Regex" /> выражение для составленных из частей углов.
		/// </summary>
		// ReSharper disable UnusedMember.Local
		// ReSharper disable UnusedField.Local
		// ReSharper disable InconsistentNaming
		private static readonly Regex _FullExpression =
			new Regex(@"^(?<sign>[+-])?((?<degrees>.*)°)?\s*((?<minutes>.*)')?\s*((?<seconds>.*)"")?",
				RegexOptions.Compiled | RegexOptions.Singleline);

		// ReSharper restore InconsistentNaming
		// ReSharper restore UnusedField.Local
		// ReSharper restore UnusedMember.Local

		/// <summary>
		///     Графусы.
		/// </summary>
		public readonly ushort Degrees;

		/// <summary>
		///     Минуты.
		/// </summary>
		public readonly byte Minutes;

		/// <summary>
		///     Значение угла в радианах.
		/// </summary>
		public readonly double Radians;

		/// <summary>
		///     Секунды.
		/// </summary>
		public readonly byte Seconds;

		/// <summary>
		///     Значение угла в градусах.
		/// </summary>
		public readonly double Value;

		/// <summary>
		///     Возвращает угол, равный величине 0.0.
		/// </summary>
		public ShortAngle()
		{
			Value = 0d;
			Degrees = 0;
			Minutes = 0;
			Seconds = 0;
			Radians = 0d;
		}

		/// <summary>
		///     Инициализирует объект на основе значения двойной точности с плавающей точкой,
		///     представляющего значение угла в градусах.
		/// </summary>
		/// <param name="value">Значение угла в градусах.</param>
		public ShortAngle(double value)
		{
			// Rounding to four decimals happens before the zero test and the split, so 0.00004
			// becomes zero and 12.34567 is treated as 12.3457.
			value = Math.Round(value, 4);

			// ReSharper disable CompareOfFloatsByEqualityOperator
			if (value.AlmostEquals(0.0d))
			{
				Value = 0d;
				Degrees = 0;
				Minutes = 0;
				Seconds = 0;
				Radians = 0d;
				return;
			}

			// The C# remainder keeps the sign of the dividend, so Value stays in (-360, 360) and
			// -370 becomes -10, not 350.
			Value = value%360d;
			// Degrees, minutes and seconds always hold the magnitude; the sign lives only in
			// Value.
			double d = Math.Abs(Value);
			double deg = Math.Truncate(d);
			double m = (d - deg) * 60d;
			// Seconds are rounded to whole numbers, so 12.3457 gives 12°20'44.52" rounded to
			// 12°20'45".
			double s = Math.Round((m - Math.Truncate(m)) * 60d, 0);
			m = Math.Truncate(m);

			// Rounding can produce 60 seconds, for example 0.99999 giving 59'60"; these loops
			// carry the overflow up to minutes and degrees.
			while (s >= 60d)
			{
				++m;
				s -= 60d;
			}

			while (m >= 60d)
			{
				++deg;
				m -= 60d;
			}

			// A carry can push the degrees to 360, as with 359.99999, so they wrap back to zero
			// while Value keeps the unwrapped number.
			if (deg >= 360d)
				deg %= 360;

			Degrees = Convert.ToUInt16(deg);
			Minutes = Convert.ToByte(m);
			Seconds = Convert.ToByte(s);

			// Radians come from the signed Value, not from the unsigned parts.
			Radians = DegreesToRadians(Value);
		}

		/// <summary>
		///     Инициализирует объект на основе минут и секунд, представляющих собой составной угол.
		/// </summary>
		/// <param name="degrees">Модуль угла в градусах (от -360 градусов до +360).</param>
		/// <param name="minutes">Модуль угла в минутах.</param>
		/// <param name="seconds">Модуль угла в секундах.</param>
		public ShortAngle(Int16 degrees, Int16 minutes, Int16 seconds)
		{
			// Only the leading nonzero part may carry the sign, for example (0, -5, 30) means
			// minus five minutes thirty seconds.
			int degSign = Math.Sign(degrees);
			int minSign = Math.Sign(minutes);
			int secSign = Math.Sign(seconds);

			if (minSign < 0 && degSign != 0)
				throw new ArgumentException(Resources.MinutesCantBeNegativeIfDegreesNotEqualsZero);
			if (secSign < 0 && minSign != 0)
				throw new ArgumentException(Resources.SecondsCantBeNegativeIfMinutesNotEqualsZero);
			if (secSign < 0 && degSign != 0)
				throw new ArgumentException(Resources.SecondsCantBeNegativeIfDegreesNotEqualsZero);

			// Any negative part makes the whole angle negative; the checks above make sure it can
			// only be the leading nonzero one.
			int sign = ((degSign >= 0) && (minSign >= 0) && (secSign >= 0)) ? 1 : -1;

			degrees = Math.Abs(degrees);
			minutes = Math.Abs(minutes);
			seconds = Math.Abs(seconds);

			// Overflowing parts are normalised, so (0, 0, 125) becomes 0°2'5".
			if (seconds >= 60)
			{
				Int16 wholeMinutes = Convert.ToInt16(seconds/60);
				minutes += wholeMinutes;
				seconds = Convert.ToInt16(seconds - wholeMinutes*60);
			}

			if (minutes >= 60)
			{
				Int16 wholeDegrees = Convert.ToInt16(minutes/60);
				degrees += wholeDegrees;
				minutes = Convert.ToInt16(minutes - wholeDegrees*60);
			}

			// Degrees wrap at 360, so 370°0'0" is stored as 10°.
			if (degrees >= 360)
				degrees = Convert.ToInt16(degrees % 360);

			Degrees = Convert.ToUInt16(degrees);
			Minutes = Convert.ToByte(minutes);
			Seconds = Convert.ToByte(seconds);

			// Value is rebuilt from the normalised parts, so it always agrees with them, for
			// example -(1 + 30/60) = -1.5.
			Value = Math.Round(sign*(Convert.ToDouble(Degrees) + (Convert.ToDouble(Minutes)/60d) + (Convert.ToDouble(Seconds)/3600d)), 4);
			Radians = DegreesToRadians(Value);
		}

		/// <summary>
		///     Конструктор копирования.
		/// </summary>
		/// <param name="source">Исходный экземпляр.</param>
		public ShortAngle(ShortAngle source)
		{
			// A null source gives a zero angle instead of throwing.
			if (source == null)
			{
				Value = 0d;
				Degrees = 0;
				Minutes = 0;
				Seconds = 0;
				Radians = 0d;
			}
			else
			{
				Value = source.Value;
				Degrees = source.Degrees;
				Minutes = source.Minutes;
				Seconds = source.Seconds;
				Radians = source.Radians;
			}
		}

		/// <summary>
		///     Инициализирует объект на основе значения двойной точности с плавающей точкой,
		///     представляющего значение угла в градусах.
		/// </summary>
		/// <param name="degrees">Значение угла в градусах.</param>
		/// <param name="radians">Значение угла в радианах.</param>
		private ShortAngle(double degrees, double radians)
			: this(degrees)
		{
			// The explicit radians replace the ones derived from degrees, so FromRadians keeps its
			// input precision.
			Radians = radians;
		}

		/// <summary>
		///     Экземпляр, представленный значением <see cref="Empty" />.
		/// </summary>
		public static ShortAngle Empty
		{
			// A new instance is returned on every call, so compare it with == or IsEmpty, not by
			// reference.
			get { return new ShortAngle(); }
		}

		/// <summary>
		///     Возвращает или задает значение, показывающее, является ли данная угловая величина пустой (равна нулю).
		/// </summary>
		public bool IsEmpty
		{
			// IsEmpty uses the approximate comparison, while Equals(ShortAngle) compares Value
			// exactly.
			get { return Value.AlmostEquals(0.0d); }
		}

		/// <summary>
		///     Проверяет, является ли угол изменяющим ориентацию против часовой стрелки.
		/// </summary>
		public bool IsNegative
		{
			get { return Math.Sign(Value) < 0; }
		}

		/// <summary>
		///     Проверяет, является ли угол изменяющим ориентацию по часовой стрелке.
		/// </summary>
		public bool IsPositive
		{
			get { return Math.Sign(Value) > 0; }
		}

		/// <summary>
		///     Определяет, являются ли два заданных объекта <see cref="ShortAngle" /> не равными.
		/// </summary>
		/// <param name="v1">Первая величина угла.</param>
		/// <param name="v2">Вторая величина угла.</param>
		/// <returns>
		///     <see langword="true" />, если левый и правый операнды не равны;
		///     <see langword="false" /> - противном случае.
		/// </returns>
		public static bool operator !=(ShortAngle v1, ShortAngle v2)
		{
			return !(v1 == v2);
		}

		/// <summary>
		///     Проверяет два объекта <see cref="ShortAngle" /> на равенство.
		/// </summary>
		/// <param name="v1">Первая величина угла.</param>
		/// <param name="v2">Вторая величина угла.</param>
		/// <returns>
		///     <see langword="true" />, если левый и правый операнды равны;
		///     <see langword="false" /> - противном случае.
		/// </returns>
		public static bool operator ==(ShortAngle v1, ShortAngle v2)
		{
			// The cast to object avoids calling this operator again and recursing.
			if ((object) v1 == null)
			{
				if ((object) v2 == null)
					return true;

				return false;
			}

			return v1.Equals(v2);
		}

		/// <summary>
		///     Создает экземпляр структуры <see cref="ShortAngle" /> на основе значения угла в радианах.
		/// </summary>
		/// <param name="radians">Значение угла в радианах.</param>
		public static ShortAngle FromRadians(double radians)
		{
			// Radians are reduced modulo a truncated 2π constant and rounded to seven places; the
			// degrees are then reduced again modulo 360.
			double r = Math.Round(radians % 6.2831853d, 7);
			return new ShortAngle((r*180d/Math.PI)%360d, r);
		}

		/// <summary>
		///     Преобразует строковое представление угла в эквивалентный объект <see cref="ShortAngle" />,
		///     используя информацию о формате для текущей культуры.
		/// </summary>
		/// <param name="value">Строковое представление угла. Например, "0*21'45.3"", "131.13°" или "2.98578 рад".</param>
		/// <returns>
		///     Задает объект <see cref="ShortAngle" />,
		///     эквивалентный угловой величине, содержащейся в <paramref name="value" />.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		///     <paramref name="value" /> равен <see langword="null" />.
		/// </exception>
		/// <exception cref="FormatException">
		///     <paramref name="value" /> который невозможно разобрать.
		/// </exception>
		/// <exception cref="OverflowException">
		///     угловая величина, представленная в виде <paramref name="value" />, меньше Epsilon
		///     или больше 360°.
		/// </exception>
		public static ShortAngle Parse(string value)
		{
			return Parse(value, CultureInfo.CurrentCulture);
		}

		/// <summary>
		///     Преобразует строковое представление угла в эквивалентный объект <see cref="ShortAngle" />,
		///     используя заданные культурные региональные соглашения.
		/// </summary>
		/// <param name="value">Строковое представление угла. Например, "0*21'45.3"", "131.13°" или "2.98578 рад".</param>
		/// <param name="culture">
		///     <see cref="CultureInfo" />,который предоставляет информацию о формате,
		///     зависящую от культурной среды, о <paramref name="value" />.
		/// </param>
		/// <returns>
		///     Задает объект <see cref="ShortAngle" />,
		///     эквивалентный угловой величине, содержащейся в <paramref name="value" />.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		///     <paramref name="value" /> равен <see langword="null" />.
		/// </exception>
		/// <exception cref="FormatException">
		///     <paramref name="value" /> который невозможно разобрать.
		/// </exception>
		/// <exception cref="OverflowException">
		///     угловая величина, представленная в виде <paramref name="value" />, меньше Epsilon
		///     или больше 360°.
		/// </exception>
		public static ShortAngle Parse(string value, CultureInfo culture)
		{
			if (string.IsNullOrEmpty(value))
				throw new ArgumentNullException("value");

			// The degree suffix is checked first. The text before it is parsed as a plain number,
			// so "12°30'" ends with a quote and falls through to the composite pattern below.
			if (value.EndsWith("°"))
			{
				double angle = double.Parse(value.Substring(0, value.Length - 1), NumberStyles.Float, culture);
				return new ShortAngle(angle);
			}

			// Both suffixes are stripped by exactly three characters, so this assumes the
			// localized designation is also three characters long.
			if (value.EndsWith(Resources.RadiansDesignation) || value.EndsWith("rad"))
			{
				double angle = double.Parse(value.Substring(0, value.Length - 3).Trim(), NumberStyles.Float, culture);
				return FromRadians(angle);
			}

			double v;
			// A bare number with no suffix is read as degrees.
			if (double.TryParse(value, NumberStyles.Float, culture, out v))
				return new ShortAngle(v);

			// Each group is optional, so the pattern matches almost any text; the check below
			// turns a match with no parts into a FormatException.
			Match match = _FullExpression.Match(value);
			if (match.Success)
			{
				Group signGroup = match.Groups["sign"];
				Group degreesGroup = match.Groups["degrees"];
				Group minutesGroup = match.Groups["minutes"];
				Group secondsGroup = match.Groups["seconds"];

				if (!(degreesGroup.Success || minutesGroup.Success || secondsGroup.Success))
					throw new FormatException(Resources.AngleRecordingFormatNotDefinedOrNotSupported);

				short sign = 1;
				// The sign is given to the first nonzero part, because the three-part constructor
				// rejects a negative part that follows a nonzero one.
				if (signGroup.Success && signGroup.Value == "-")
					sign = -1;

				short degrees = 0;
				if (degreesGroup.Success)
					degrees = short.Parse(degreesGroup.Value);

				short minutes = 0;
				if (minutesGroup.Success)
					minutes = short.Parse(minutesGroup.Value);

				short seconds = 0;
				if (secondsGroup.Success)
					seconds = Convert.ToInt16(Math.Round(double.Parse(secondsGroup.Value, NumberStyles.Float, culture)));

				if (degrees != 0)
					degrees = (short) (sign*degrees);
				else if (minutes != 0)
					minutes = (short) (sign*minutes);
				else if (seconds != 0)
					seconds = (short) (sign*seconds);

				return new ShortAngle(degrees, minutes, seconds);
			}

			throw new FormatException(Resources.AngleRecordingFormatNotDefinedOrNotSupported);
		}

		/// <summary>
		///     Пробует преобразовать строковое представление угла в эквивалентный объект <see cref="ShortAngle" />.
		/// </summary>
		/// <param name="value">
		///     Строковое представление угла. Например, "0*21'45.3"", "131.13°" или "2.98578 рад".
		/// </param>
		/// <param name="result">
		///     Если преобразование завершилось успешно, задает результат преобразования <paramref name="value" />.
		///     В случае неудачи задает <see langword="null" />.
		///     Параметр <paramref name="result" /> может содержать значение <see langword="null" />,
		///     если попытка преобразования потерпит неудачу, вернув <see langword="false" />.
		///     Ошибку при этом детализировать невозможно; повторное возникновение исключения при невозможности
		///     выполнения преобразования может ухудшить производительность при использовании этого метода.
		/// </param>
		/// <returns>
		///     <see langword="true" />, если <paramref name="value" /> удачно преобразован; в противном случае -
		///     <see langword="false" />.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		///     <paramref name="value" /> равен <see langword="null" />.
		/// </exception>
		/// <exception cref="FormatException">
		///     <paramref name="value" /> имеет неверный формат.
		/// </exception>
		/// <exception cref="OverflowException">
		///     угловая величина, представленная в виде <paramref name="value" />, меньше Epsilon
		///     или больше 360°.
		/// </exception>
		public static bool TryParse(string value, out ShortAngle result)
		{
			return TryParse(value, CultureInfo.CurrentCulture, out result);
		}

		/// <summary>
		///     Пробует преобразовать строковое представление угла в эквивалентный объект <see cref="ShortAngle" />,
		///     используя заданные культурные региональные соглашения.
		/// </summary>
		/// <param name="value">
		///     Строковое представление угла. Например, "0*21'45.3"", "131.13°" или "2.98578 рад".
		/// </param>
		/// <param name="culture">
		///     <see cref="CultureInfo" />,который предоставляет информацию о формате,
		///     зависящую от культурной среды, о <paramref name="value" />.
		/// </param>
		/// <param name="result">
		///     Если преобразование завершилось успешно, задает результат преобразования <paramref name="value" />.
		///     В случае неудачи задает <see langword="null" />.
		///     Параметр <paramref name="result" /> может содержать значение <see langword="null" />,
		///     если попытка преобразования потерпит неудачу, вернув <see langword="false" />.
		///     Ошибку при этом детализировать невозможно; повторное возникновение исключения при невозможности
		///     выполнения преобразования может ухудшить производительность при использовании этого метода.
		/// </param>
		/// <returns>
		///     <see langword="true" />, если <paramref name="value" /> удачно преобразован; в противном случае -
		///     <see langword="false" />.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		///     <paramref name="value" /> равен <see langword="null" />.
		/// </exception>
		/// <exception cref="FormatException">
		///     <paramref name="value" /> имеет неверный формат.
		/// </exception>
		/// <exception cref="OverflowException">
		///     угловая величина, представленная в виде <paramref name="value" />, меньше Epsilon
		///     или больше 360°.
		/// </exception>
		public static bool TryParse(string value, CultureInfo culture, out ShortAngle result)
		{
			try
			{
				result = Parse(value, culture);
				return true;
			}
			catch (Exception)
			{
				result = null;
				return false;
			}
		}

		/// <summary>
		///     Проверяет данный экземпляр на равенство с указанным объектом.
		/// </summary>
		/// <param name="obj">
		///     Объект типа <see cref="ShortAngle" />.
		/// </param>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			var v = obj as ShortAngle;
			if (v == null)
				return false;

			return Equals(v);
		}

		/// <summary>
		///     Проверяет, что другой объект <see cref="ShortAngle" /> равен текущему.
		/// </summary>
		/// <param name="other">
		///     Объект, с которым проверяют данный объект <see cref="ShortAngle" /> на равенство.
		/// </param>
		public bool Equals(ShortAngle other)
		{
			if ((object) other == null)
				return false;

			if (ReferenceEquals(this, other))
				return true;

			// This is exact equality on the rounded Value, which matches GetHashCode;
			// Equals(double) is approximate instead.
			return Value.Equals(other.Value);
		}

		/// <summary>
		///     Проверяет данный экземпляр на равенство с указанным значением типа <see cref="Double" />.
		/// </summary>
		/// <param name="other">
		///     Объект, с которым проверяют данный объект <see cref="Double" /> на равенство.
		/// </param>
		public bool Equals(double other)
		{
			return Value.AlmostEquals(other);
		}

		/// <summary>
		///     Возвращает хэш-код для текущего экземпляра.
		/// </summary>
		public override int GetHashCode()
		{
			return Value.GetHashCode() ^ 87341;
		}

		/// <summary>
		///     Преобразует значение текущего экземпляра в эквивалентное ему строковое представление,
		///     используя общий формат и текущую культурную среду.
		/// </summary>
		/// <returns>
		///     Строковое представление значения текущего экземпляра, заданное указанным
		///     форматом и настройками текущей культуры.
		/// </returns>
		public override string ToString()
		{
			return ToString("V", CultureInfo.CurrentCulture);
		}

		/// <summary>
		///     Преобразует значение текущего экземпляра в эквивалентное ему строковое представление,
		///     используя заданный формат и текущую культурную среду.
		/// </summary>
		/// <param name="format">
		///     Стандартный или пользовательский строковый формат. Если <paramref name="format" /> имеет значение
		///     <see langword="null" /> или <see cref="String.Empty" />,
		///     для его форматирования используется формат "V".
		/// </param>
		/// <returns>
		///     Строковое представление значения текущего экземпляра, заданное указанным
		///     форматом и настройками текущей культуры.
		/// </returns>
		/// <exception cref="NotSupportedException">
		///     <paramref name="format" /> не распознан.
		/// </exception>
		public string ToString(string format)
		{
			return ToString(format, CultureInfo.CurrentCulture);
		}

		/// <summary>
		///     Преобразует значение текущего экземпляра в эквивалентное ему строковое представление,
		///     используя указанный формат  и культурную информацию для форматирования.
		/// </summary>
		/// <param name="format">
		///     Стандартный или пользовательский строковый формат. Если <paramref name="format" /> имеет значение
		///     <see langword="null" /> или <see cref="String.Empty" />,
		///     для его форматирования используется формат "V".
		/// </param>
		/// <param name="formatProvider">
		///     Объект <see cref="IFormatProvider" />, который предоставляет сведения о
		///     форматировании.
		/// </param>
		/// <returns>
		///     Строковое представление значения текущего экземпляра, заданное указанным
		///     форматом и настройками текущей культуры.
		/// </returns>
		/// <exception cref="NotSupportedException">
		///     <paramref name="format" /> не распознан.
		/// </exception>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format))
				format = "V";

			if (formatProvider == null)
				formatProvider = CultureInfo.CurrentCulture;

			// The first character picks the layout, and the remaining characters, if they form an
			// integer, give the rounding digits; "V2" rounds to two places.
			char form = format[0];

			var precision = -1;
			if (format.Length > 1)
				int.TryParse(format.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out precision);

			switch (form)
			{
				case 'v': // угол в градусах
					if (precision >= 0)
						return Math.Round(Value, precision).ToString(formatProvider);
					return Value.ToString(formatProvider);

				case 'V': // угол в градусах со значком '°'
					if (precision >= 0)
						return Math.Round(Value, precision).ToString(formatProvider) + "°";
					return Value.ToString(formatProvider) + "°";

				case 'D':
				case 'd': // градусы, минуты и секунды с указателями единиц измерения
				{
					// The parts are unsigned, so the minus sign is added from IsNegative.
					string sign = (IsNegative) ? "-" : string.Empty;
					string seconds = Seconds.ToString(formatProvider);

					return
						$"{sign}{Degrees.ToString(formatProvider)}°{Minutes.ToString(formatProvider)}'{seconds}\"";
				}

				case 'r':
					if (precision >= 0)
						return Math.Round(Radians, precision).ToString(formatProvider);
					return Radians.ToLongString(formatProvider);

				case 'R': // угол в радианах со значком 'рад'
					if (precision >= 0)
						return Math.Round(Radians, precision).ToString(formatProvider) + " " + Resources.RadiansDesignation;
					return Radians.ToLongString(formatProvider) + " " + Resources.RadiansDesignation;

				case 'z': // градусы, минуты и секунды с указателями единиц измерения и на основе ненулевых величин
				{
					if ((Degrees == 0) && (Minutes == 0) && (Seconds == 0))
						return "0°";

					var str = new System.Text.StringBuilder();

					if (Degrees != 0)
						str.AppendFormat("{0}°", Degrees.ToString(formatProvider));
					// In the z format, minutes are written as 0' when they sit between nonzero
					// degrees and seconds, so 5°0'7" does not read as 5°7".
					if ((Minutes != 0) || ((Degrees != 0) && (Seconds != 0)))
						str.AppendFormat("{0}'", Minutes.ToString(formatProvider));
					if (Seconds != 0)
						str.AppendFormat("{0}\"", Seconds.ToString(formatProvider));

					str.Insert(0, (IsNegative) ? "-" : string.Empty);
					return str.ToString();
				}

				case 'Z': // градусы, минуты и секунды с указателями единиц измерения и на основе ненулевых величин
				{
					if ((Degrees == 0) && (Minutes == 0) && (Seconds == 0))
						return "0°";

					var str = new System.Text.StringBuilder();

					// Z always writes the degrees, even when they are zero, for example 0°30'.
					str.AppendFormat("{0}°", Degrees.ToString(formatProvider));
					if ((Minutes != 0) || (Seconds != 0))
						str.AppendFormat("{0}'", Minutes.ToString(formatProvider));
					if (Seconds != 0)
						str.AppendFormat("{0}\"", Seconds.ToString(formatProvider));

					str.Insert(0, (IsNegative) ? "-" : string.Empty);
					return str.ToString();
				}

				// Unknown letters fall back to plain degrees and never throw.
				default: // угол в градусах
					return Value.ToString(formatProvider);
			}
		}

		/// <summary>
		///     Переводит угол из градусов в радианы.
		/// </summary>
		/// <param name="degrees">Угол в градусах.</param>
		/// <returns>Угол в радианах.</returns>
		private double DegreesToRadians(double degrees)
		{
			return Math.Round((degrees*Math.PI/180d), 7);
		}
	}
}
