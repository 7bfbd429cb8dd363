using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

using Welletec.Extensions;

namespace Welletec
{
    /// <summary>Представляет величину угла.</summary>
    [Serializable]
    [TypeConverter(typeof(AngleConverter))]
    public sealed class Angle: IEquatable<Angle>, IEquatable<Double>, IFormattable
    {

        /// <summary>Градусы.</summary>
        public readonly UInt32 Degrees;

        /// <summary>Минуты.</summary>
        public readonly Byte Minutes;

        /// <summary>Значение угла Радианах.</summary>
        /// <remarks>Это поле доступно только для чтения.Для польного изменения значения используется свойство Value.</remarks>
        public readonly Double Radians;

        /// <summary>Секунды.</summary>
        public readonly Double Seconds;

        /// <summary>Значение угла в градусах.</summary>
        /// <remarks>Это поле доступно только для чтения.Для польного изменения значения используется свойство Value.</remarks>
        public readonly Double Value;

        /// <summary>Инициализирует пустой экземпляр структуры <see cref="Angle"/>.</summary>
        public Angle()
        {
            Value = 0;
            Degrees = 0;
            Minutes = 0;
            Seconds = 0;
            Radians = 0;
        }

        /// <summary>Инициализирует новый экземпляр структуры <see cref="Angle"/> указанным значением и вычисляет градусы, минуты, секунды и радианы.</summary>
        /// <param name="value">Значение угла.</param>
        public Angle(Double value)
        {
            Value = value;

            // Values within AlmostEquals of zero give an all-zero angle, so tiny values do not
            // yield odd fractions.
            if (Value.AlmostEquals(0))
            {
                Degrees = 0;
                Minutes = 0;
                Seconds = 0;
                Radians = 0;
                return;
            }

            // The components always hold the magnitude; the sign is kept only in Value and
            // Radians.
            var angleValue = Math.Abs(value);
            var angleDegrees = Math.Truncate(angleValue);
            // Seconds come from the whole value scaled to seconds, less whole degrees and minutes,
            // rounded to 8 places so binary noise does not leave 59.99999" (2.05 gives 2°3'0").
            // Example: 10.5125 gives 10°, 30', then 45".
            var restSeconds = Math.Round(angleValue * 3600.0 - angleDegrees * 3600.0, 8);
            var angleMinutes = Math.Truncate(restSeconds / 60.0);
            var angleSeconds = restSeconds - angleMinutes * 60.0;

            // The carry loops absorb rounding that pushes seconds or minutes to 60.
            while (angleSeconds >= 60)
            {
                angleSeconds -= 60;
                angleMinutes += 1;
            }

            while (angleMinutes >= 60)
            {
                angleMinutes -= 60;
                angleDegrees += 1;
            }

            Degrees = Convert.ToUInt32(angleDegrees);
            Minutes = Convert.ToByte(angleMinutes);
            Seconds = angleSeconds;
            // Radians use the signed input value, not the rebuilt components.
            Radians = DegreesToRadians(value);
        }

        /// <summary>Инициализирует новый экземпляр структуры <see cref="Angle"/> указанными градусами, минутами и секундами.</summary>
        /// <param name="degrees">Градусы.</param>
        /// <param name="minutes">Минуты.</param>
        /// <param name="seconds">Секунды.</param>
        /// <exception cref="ArgumentException">
        /// В случае если значение <paramref name="degrees"/> не равно нулю, то значения <paramref name="minutes"/> и <paramref name="seconds"/> должны быть неотрицательными.
        /// В случае если значение <paramref name="minutes"/> не равно нулю, то значение <paramref name="seconds"/> должно быть неотрицательным.
        /// </exception>
        public Angle(Int32 degrees, Int32 minutes, Double seconds)
        {
            var degreesSign = Math.Sign(degrees);
            var minutesSign = Math.Sign(minutes);
            var secondsSign = Math.Sign(seconds);

            // A sign is allowed only on the leading non-zero part: (0, -5, 30) is valid, (10, -5,
            // 0) throws.
            if (minutesSign < 0 && degreesSign != 0)
                throw new ArgumentException(Resources.MinutesCantBeNegativeIfDegreesNotEqualsZero);
            if (secondsSign < 0 && minutesSign != 0)
                throw new ArgumentException(Resources.SecondsCantBeNegativeIfMinutesNotEqualsZero);
            if (secondsSign < 0 && degreesSign != 0)
                throw new ArgumentException(Resources.SecondsCantBeNegativeIfDegreesNotEqualsZero);

            // One negative part makes the whole angle negative; the parts are then treated as
            // magnitudes.
            var sign = (degreesSign >= 0 && minutesSign >= 0 && secondsSign >= 0) ? 1 : -1;
            degrees = Math.Abs(degrees);
            minutes = Math.Abs(minutes);
            seconds = Math.Abs(seconds);

            // Overflow carries upward. Example: (1, 59, 75) gives 1°, 60', 15", then 2°, 0', 15".
            if (seconds >= 60)
            {
                var deltaSeconds = (Int32)Math.Truncate(seconds/60.0);
                minutes += deltaSeconds;
                seconds -= (deltaSeconds*60);
            }

            if (minutes >= 60)
            {
                var deltaMinutes = (Int32)Math.Truncate(minutes/60.0);
                degrees += deltaMinutes;
                minutes -= (deltaMinutes*60);
            }

            Degrees = Convert.ToUInt32(degrees);
            Minutes = Convert.ToByte(minutes);
            Seconds = seconds;
            // Value is rebuilt from the normalised parts. Example: -(0°30'0") gives -0.5.
            Value = sign*(Convert.ToDouble(Degrees) + Convert.ToDouble(Minutes)/60 + Convert.ToDouble(Seconds)/3600);
            Radians = DegreesToRadians(Value);
        }

        /// <summary>Инициализирует новый экземпляр структуры <see cref="Angle"/> на основе указанного экземпляра <see cref="Angle"/>.</summary>
        /// <param name="source">Источник для создания нового экземпляра структуры <see cref="Angle"/>.Если null, то  <see cref="Angle"/> будет иметь пустое значение.</param>
        public Angle(Angle source)
        {
            if (source == null)
            {
                Value = 0;
                Degrees = 0;
                Minutes = 0;
                Seconds = 0;
                Radians = 0;
                return;
            }

            Value = source.Value;
            Degrees = source.Degrees;
            Minutes = source.Minutes;
            Seconds = source.Seconds;
            Radians = source.Radians;
        }

        /// <summary>
        /// Used by FromRadians to keep the exact radians passed in, not the value recomputed from
        /// degrees.
        /// </summary>
        private Angle(Double degrees, Double radians) : this(degrees)
        {
            Radians = radians;
        }

        /// <summary>Возвращает пустое значение угла.</summary>
        public static Angle Empty
        {
            get
            {
                return new Angle();
            }
        }

        /// <summary>Значение указывает, что угол не имеет значения.</summary>
        public Boolean IsEmpty
        {
            get
            {
                // Empty means Value is about zero, so a real zero angle also counts as empty.
                return Value.AlmostEquals(0);
            }
        }

        /// <summary>Возвращает признак отрицательного значения угла.</summary>
        public Boolean IsNegative
        {
            get
            {
                return Math.Sign(Value) < 0;
            }
        }

        /// <summary>Возвращает признак положительного значения угла.</summary>
        public Boolean IsPositive
        {
            get
            {
                return Math.Sign(Value) > 0;
            }
        }

        /// <summary>Определяет, являются ли два заданных объекта <see cref="Angle"/> неравными, путем сравнения свойства <see cref="Value"/> двух объектов.</summary>
        /// <param name="v1">Первый объект.</param>
        /// <param name="v2">Второй объект.</param>
        /// <returns><t>true</t>Если v1 и v2 имеют разные <see cref="Value"/>.В противном случае — <t>false</t>.</returns>
        public static Boolean operator !=(Angle v1, Angle v2)
        {
            return !(v1 == v2);
        }

        /// <summary>Определяет, являются ли два заданных объекта <see cref="Angle"/> равными, путем сравнения свойства <see cref="Value"/> двух объектов.</summary>
        /// <param name="v1">Первый объект.</param>
        /// <param name="v2">Второй объект.</param>
        /// <returns><t>true</t>Если v1 и v2 имеют одинаковый <see cref="Value"/>.В противном случае — <t>false</t>.</returns>
        public static Boolean operator ==(Angle v1, Angle v2)
        {
            // Casting to Object stops this operator calling itself when checking for null.
            if ((Object)v1 == null)
            {
                if ((Object)v2 == null)
                    return true;
                return false;
            }

            return v1.Equals(v2);
        }

        /// <summary>Создает экземпляр структуры <see cref="Angle"/> на основе заданного значения в радианах.</summary>
        /// <param name="radians">Значение угла в радианах.</param>
        public static Angle FromRadians(Double radians)
        {
            return new Angle(radians * 180 / Math.PI, radians);
        }

        /// <summary>Преобразует указанное строковое представление <paramref name="value"/> угла в структуру <see cref="Angle"/>.</summary>
        /// <param name="value">Строковое представление значения угла.</param>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> не должен быть равен null.</exception>
        /// <exception cref="FormatException"><paramref name="value"/> не имеет формата заданной записи Градусов, Минут, Секунд.</exception> 
        /// <returns>Экземпляр <see cref="Angle"/>.</returns>
        public static Angle Parse(String value)
        {
            return Parse(value, CultureInfo.CurrentCulture);
        }

        /// <summary>Преобразует указанное строковое представление <paramref name="value"/> угла в структуру <see cref="Angle"/>.</summary>
        /// <param name="value">Строковое представление значения угла.</param>
        /// <param name="culture">Объект <see cref="CultureInfo"/>, который задает формат параметра <paramref name="value"/>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> не должен быть равен null.</exception>
        /// <exception cref="FormatException"><paramref name="value"/> не имеет формата заданной записи Градусов, Минут, Секунд.</exception> 
        /// <returns>Экземпляр <see cref="Angle"/>.</returns>
        public static Angle Parse(String value, CultureInfo culture)
        {
            // An empty string also throws ArgumentNullException, not FormatException.
            if (String.IsNullOrEmpty(value))
                throw new ArgumentNullException("value");
            if (culture == null)
                culture = CultureInfo.CurrentCulture;

            Double angleValue;

            // Tried in order: degree sign suffix, radian suffix, plain number, then the
            // degree-minute-second pattern.
            if (value.EndsWith("°"))
            {
                angleValue = Double.Parse(value.Substring(0, value.Length - 1), NumberStyles.Float, culture);
                return new Angle(angleValue);
            }
            if (value.EndsWith(Resources.RadiansDesignation) || value.EndsWith("rad"))
            {
                // Exactly three characters are cut off, so this matches "rad"; a radian
                // designation of another length would be cut wrongly.
                angleValue = Double.Parse(value.Substring(0, value.Length - 3).Trim(), NumberStyles.Float, culture);
                return FromRadians(angleValue);
            }
            // A bare number is read as degrees.
            if (Double.TryParse(value, NumberStyles.Float, culture, out angleValue))
                return new Angle(angleValue);

            var match = _FullExpression.Match(value);
            if (match.Success)
            {
                var grpSign = match.Groups["sign"];
                var grpDegrees = match.Groups["degrees"];
                var grpMinutes = match.Groups["minutes"];
                var grpSeconds = match.Groups["seconds"];

                if (!grpDegrees.Success && !grpMinutes.Success && !grpSeconds.Success)
                    throw new FormatException(Resources.AngleRecordingFormatNotDefinedOrNotSupported);

                var sign = 1;
                // The sign goes only to the first non-zero part, which satisfies the three-part
                // constructor's sign rules.
                if (grpSign.Success && grpSign.Value == "-")
                    sign = -1;

                var angleDegrees = 0;
                if (grpDegrees.Success)
                    angleDegrees = Int32.Parse(grpDegrees.Value);

                var angleMinutes = 0;
                if (grpMinutes.Success)
                    angleMinutes = Int32.Parse(grpMinutes.Value);

                var angleSeconds = 0.0;
                // Seconds use the culture argument.
                if (grpSeconds.Success)
                    angleSeconds = Double.Parse(grpSeconds.Value, NumberStyles.Float, culture);

                if (angleDegrees != 0)
                    angleDegrees = sign * angleDegrees;
                else if (angleMinutes != 0)
                    angleMinutes = sign * angleMinutes;
                else if (!angleSeconds.AlmostEquals(0))
                    angleSeconds = sign * angleSeconds;

                return new Angle(angleDegrees, angleMinutes, angleSeconds);
            }

            throw new FormatException(Resources.AngleRecordingFormatNotDefinedOrNotSupported);
        }

        /// <summary>Преобразует указанное строковое представление <paramref name="value"/> угла в структуру <see cref="Angle"/>.</summary>
        /// <param name="value">Строковое представление значения угла.</param>
        /// <param name="result">Экземпляр <see cref="Angle"/> или null.</param>
        /// <returns><b>True</b> - если удалось преобразовать, иначе <b>False</b>.</returns>
        public static Boolean TryParse(String value, out Angle result)
        {
            return TryParse(value, CultureInfo.CurrentCulture, out result);
        }

        /// <summary>Преобразует указанное строковое представление <paramref name="value"/> угла в структуру <see cref="Angle"/>.</summary>
        /// <param name="value">Строковое представление значения угла.</param>
        /// <param name="culture">Объект <see cref="CultureInfo"/>, который задает формат параметра <paramref name="value"/>.</param>
        /// <param name="result">Экземпляр <see cref="Angle"/> или null.</param>
        /// <returns><b>True</b> - если удалось преобразовать, иначе <b>False</b>.</returns>
        public static Boolean TryParse(String value, CultureInfo culture, out Angle result)
        {
            try
            {
                result = Parse(value, culture);
                return true;
            }
            catch (Exception)
            {
                // Any failure, including a null string, gives false and a null result.
                result = null;
                return false;
            }
        }

        /// <summary>Определяет, является ли заданный объект <b>Angle</b> равным текущему объекту <b>Angle</b>.</summary>
        /// <param name="obj">Объект <see cref="Object"/>, который необходимо сравнить с текущим объектом <see cref="Object"/>.</param>
        /// <returns><t>true</t>Если obj - <see cref="Angle"/> и  <see cref="Value"/> этого <see cref="Angle"/> равны <see cref="Value"/> currentInstance.В противном случае — <t>false</t>.</returns>
        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;

            var angle = obj as Angle;
            if (angle == null)
                return false;

            return Equals(angle);
        }

        /// <summary>Определяет, является ли заданный объект <see cref="Angle"/> равным текущему объекту <see cref="Angle"/>.</summary>
        /// <param name="other">Объект <see cref="Angle"/>, который необходимо сравнить с текущим объектом <see cref="Angle"/>.</param>
        /// <returns><t>true</t>Если  <see cref="Value"/> другой <see cref="Angle"/> равен <see cref="Value"/> currentInstance.В противном случае — <t>false</t>.</returns>
        public Boolean Equals(Angle other)
        {
            if ((Object)other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Equality is exact on Value, unlike Equals(Double), which uses AlmostEquals. The hash
            // code agrees only with this exact form.
            return Value.Equals(other.Value);
        }

        /// <summary>Определяет, является ли заданное значение <see cref="Double"/> равным текущему объекту <see cref="Angle"/>.</summary>
        /// <param name="other">Объект <see cref="Double"/>, который необходимо сравнить с текущим объектом <see cref="Angle"/>.</param>
        /// <returns><t>true</t>Если  <see cref="Value"/> равен другому <see cref="Double"/> в пределах допустимой точности (15 десятичных знаков).В противном случае — <t>false</t>.</returns>
        public Boolean Equals(Double other)
        {
            return Value.AlmostEquals(other);
        }

        /// <summary>Возвращает хэш-код для этого экземпляра.</summary>
        /// <returns>Значение 32розрядного со знаком целого типа, являющееся хэш-кодом для этого экземпляра.</returns>
        public override Int32 GetHashCode()
        {
            return Value.GetHashCode()^0x382A;
        }

        /// <summary>Округляет значение градусов, минут и секунд в большую или меньшую сторону.</summary>
        /// <returns>Новое значение угла.</returns>
        public Angle ToRound()
        {
            // The sign goes on the leading non-zero part so the three-part constructor accepts it;
            // seconds are rounded to whole numbers.
            if (IsNegative)
            {
                if (Degrees == 0)
                {
                    if (Minutes == 0)
                        return new Angle((Int32)Degrees, Minutes, -1 * Math.Round(Seconds));
                    
                    return new Angle((Int32)Degrees, (-1)*Minutes, Math.Round(Seconds));
                }
                
                return new Angle((-1) * (Int32)Degrees, Minutes, Math.Round(Seconds));
            }

            return new Angle((Int32)Degrees, Minutes, Math.Round(Seconds));
        }

        /// <summary>Возвращает строковое представление текущего объекта.</summary>
        /// <returns>Строковое представление текущего объекта.</returns>
        public override String ToString()
        {
            return ToString("V", CultureInfo.CurrentCulture);
        }

        /// <summary>Возвращает строковое представление текущего объекта.</summary>
        /// <param name="format">Строка формата.</param>
        /// <returns>Строковое представление текущего объекта.</returns>
        public String ToString(String format)
        {
            return ToString(format, CultureInfo.CurrentCulture);
        }

        /// <summary>Возвращает строковое представление текущего объекта.</summary>
        /// <param name="format">Строка формата.</param>
        /// <param name="formatProvider">Поставщик, определяющий формат значения объекта.</param>
        /// <returns>Строковое представление текущего объекта.</returns>
        public String ToString(String format, IFormatProvider formatProvider)
        {
            // Format is a letter plus optional digit count, e.g. "D2" rounds seconds to 2 places;
            // a digit count that does not parse means no rounding.
            if (String.IsNullOrEmpty(format)) format = "V";
            if (formatProvider == null) formatProvider = CultureInfo.CurrentCulture;


            var formatSymbol = format[0];
            var digits = -1;
            if (format.Length > 1)
                Int32.TryParse(format.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out digits);

            switch (formatSymbol)
            {
                case 'v':
                    if (digits >= 0)
                        return Math.Round(Value, digits).ToLongString(formatProvider);
                    return Value.ToLongString(formatProvider);
                case 'V':
                    if (digits >= 0)
                        return Math.Round(Value, digits).ToLongString(formatProvider) + "°";
                    return Value.ToLongString(formatProvider) + "°";
                case 'D':
                case 'd':
                    var sign = IsNegative ? "-" : String.Empty;
                    var secondsValue = Seconds.ToLongString(formatProvider);
                    if (digits >= 0)
                        secondsValue = Math.Round(Seconds, digits).ToLongString(formatProvider);
                    return String.Format("{0}{1}°{2}'{3}\"", sign, Degrees.ToString(formatProvider), Minutes.ToString(formatProvider), secondsValue);
                case 'r':
                    if (digits >= 0)
                        return Math.Round(Radians, digits).ToLongString(formatProvider);
                    return Radians.ToLongString(formatProvider);
                case 'R':
                    if (digits >= 0)
                        return Math.Round(Radians, digits).ToLongString(formatProvider) + " " + Resources.RadiansDesignation;
                    return Radians.ToLongString(formatProvider) + " " + Resources.RadiansDesignation;
                // 'z' leaves out zero parts but keeps minutes between non-zero degrees and
                // seconds. Example: 1°0'5" stays as 1°0'5".
                case 'z':
                    if (Degrees == 0 && Minutes == 0 && Seconds.AlmostEquals(0))
                        return "0°";

                    var formatBuilder = new StringBuilder();

                    if (Degrees != 0)
                        formatBuilder.AppendFormat("{0}°", Degrees.ToString(formatProvider));

                    if (Minutes != 0 || (Degrees != 0 && !Seconds.AlmostEquals(0)))
                        formatBuilder.AppendFormat("{0}'", Minutes.ToString(formatProvider));

                    if (!Seconds.AlmostEquals(0))
                    {
                        var secondsValueTmp = Seconds.ToLongString(formatProvider);
                        if (digits >= 0)
                            secondsValueTmp = Math.Round(Seconds, digits).ToLongString(formatProvider);
                        else
                            secondsValueTmp = Seconds.ToLongString(formatProvider);

                        formatBuilder.AppendFormat("{0}\"", secondsValueTmp);
                    }

                    formatBuilder.Insert(0, IsNegative ? "-" : String.Empty);

                    return formatBuilder.ToString();
                // 'Z' always shows degrees and shows minutes whenever seconds are non-zero.
                case 'Z':
                    if (Degrees == 0 && Minutes == 0 && Seconds.AlmostEquals(0))
                        return "0°";

                    var angleBuilder = new StringBuilder();
                    angleBuilder.AppendFormat("{0}°", Degrees.ToString(formatProvider));

                    if (Minutes != 0 || !Seconds.AlmostEquals(0))
                        angleBuilder.AppendFormat("{0}'", Minutes.ToString(formatProvider));

                    if (!Seconds.AlmostEquals(0))
                    {
                        var secondsValueTmp = Seconds.ToLongString(formatProvider);
                        if (digits >= 0)
                            secondsValueTmp = Math.Round(Seconds, digits).ToLongString(formatProvider);
                        else
                            secondsValueTmp = Seconds.ToLongString(formatProvider);

                        angleBuilder.AppendFormat("{0}\"", secondsValueTmp);
                    }

                    angleBuilder.Insert(0, IsNegative ? "-" : String.Empty);

                    return angleBuilder.ToString();
                // Unknown format letters fall back to the plain number, ignoring the digit count.
                default:
                    return Value.ToString(formatProvider);
            }
        }

        private Double DegreesToRadians(Double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        /// <summary>
        /// Every part is optional, so the pattern matches almost any text; an empty match is
        /// rejected and bad parts fail in Int32.Parse or Double.Parse.
        /// </summary>
        private static readonly Regex _FullExpression = new Regex(@"^(?<sign>[+-])?((?<degrees>.*)°)?\s*((?<minutes>.*)\')?\s*((?<seconds>.*)\"")?", RegexOptions.Compiled | RegexOptions.Singleline);
    }
}
