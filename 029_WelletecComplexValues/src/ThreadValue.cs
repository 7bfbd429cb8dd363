using System;
using System.IO;
using System.Text;
using System.Text.Json;
using Welletec.ComplexValues.DataModels;
using Welletec.Data;
using Welletec.Extensions;

namespace Welletec.ComplexValues
{
    /// <summary>
    /// Значение "Резьба внешняя".
    /// </summary>
    [DisplayName(typeof(Resources), "ThreadValue", "Резьба")]
    public sealed class ThreadValue : ComplexValue, ICloneable, IEquatable<ThreadValue>
    {
        /// <summary>
        /// Вид резьбы.
        /// </summary>
        private int _Type;

        /// <summary>
        /// Улучшенное обозначение.
        /// </summary>
        private int _Kind = 1;

        /// <summary>
        /// Направление резьбы.
        /// </summary>
        private int _Direction;

        /// <summary>
        /// Количество начальных витков конической резьбы.
        /// </summary>
        private int _StartWindingCount;

        /// <summary>
        /// Номинальный диаметр резьбы.
        /// </summary>
        private double _Diameter;

        /// <summary>
        /// Условный диаметр резьбы.
        /// </summary>
        private string _DiameterDesignation = string.Empty;
        
        /// <summary>
        /// Шаг резьбы.
        /// </summary>
        private double _Pitch;

        /// <summary>
        /// Признак шага резьбы.
        /// </summary>
        private int _PitchType;
        
        /// <summary>
        /// Поле допуска или класс точности резьбы.
        /// </summary>
        private string _Tolerance = string.Empty;

        /// <summary>
        /// Длина свинчивания резьбы.
        /// </summary>
        private double _EngagementLength;

        /// <summary>
        /// Признак уменьшенной длины свинчивания резьбы.
        /// </summary>
        private bool _IsEngagementLengthSmaller;

        /// <summary>
        /// Признак нормальной длины свинчивания резьбы.
        /// </summary>
        private bool _IsEngagementLengthNormal;
        
        /// <summary>
        /// Длина нарезанной резьбы.
        /// </summary>
        private double _Length;

        /// <summary>
        /// Смещение базовой плоскости.
        /// </summary>
        private double _BaseplaneShift;

        /// <summary>
        /// Допуск на смещение базовой плоскости.
        /// </summary>
        private double _BaseplaneShiftTolerance;

        /// <summary>
        /// Инициализация нового экземпляра класса по умолчанию.
        /// </summary>
        public ThreadValue()
        {
        }

        /// <summary>
        /// Инициализация нового экземпляра класса данными <paramref name="data"/>.
        /// </summary>
        /// <param name="data">Данные, используемые для инициализации экземпляра.</param>
        public ThreadValue(ThreadValueDto data)
        {
            // Every field is copied as is, with no range check, so out-of-range Type, Kind or
            // Direction codes are kept and only affect how ToString renders them.
            _Type = data.Type;
            _Kind = data.Kind;
            _Direction = data.Direction;
            _StartWindingCount = data.StartWindingCount;
            _Diameter = data.Diameter;
            _Pitch = data.Pitch;
            _PitchType = data.PitchType;
            // A null designation or tolerance from the transfer object becomes an empty string, so
            // the string fields are never null and the ordinal comparison and the binary writer
            // can rely on that.
            _DiameterDesignation = data.DiameterDesignation ?? string.Empty;
            _Tolerance = data.Tolerance ?? string.Empty;
            _EngagementLength = data.EngagementLength;
            _IsEngagementLengthSmaller = data.IsEngagementLengthSmaller;
            _IsEngagementLengthNormal = data.IsEngagementLengthNormal;
            _Length = data.Length;
            _BaseplaneShift = data.BaseplaneShift;
            _BaseplaneShiftTolerance = data.BaseplaneShiftTolerance;
        }

        /// <summary>
        /// Получает или задает вид резьбы.
        /// </summary>
        /// <value>
        /// Вид резьбы.
        /// </value>
        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        /// <summary>
        /// Получает или задает улучшенное обозначение:
        /// 0 - ненормализованное,
        /// 1 - улучшенное,
        /// 2 – внутреннее.
        /// </summary>
        /// <value>
        /// Улучшенное обозначение.
        /// </value>
        public int Kind
        {
            get { return _Kind; }
            set { _Kind = value; }
        }

        /// <summary>
        /// Получает или задает направление резьбы:
        /// 0 - правая,
        /// 1 - левая.
        /// </summary>
        /// <value>
        /// Направление резьбы.
        /// </value>
        public int Direction
        {
            get { return _Direction; }
            set { _Direction = value; }
        }

        /// <summary>
        /// Получает или задает количество начальных витков конической резьбы.
        /// </summary>
        /// <value>
        /// Количество начальных витков конической резьбы.
        /// </value>
        public int StartWindingCount
        {
            get { return _StartWindingCount; }
            set { _StartWindingCount = value; }
        }

        /// <summary>
        /// Получает или задает номинальный диаметр резьбы.
        /// </summary>
        /// <value>
        /// Номинальный диаметр резьбы.
        /// </value>
        public double Diameter
        {
            get { return _Diameter; }
            set { _Diameter = value; }
        }

        /// <summary>
        /// Получает или задает шаг резьбы.
        /// </summary>
        /// <value>
        /// Шаг резьбы.
        /// </value>
        public double Pitch
        {
            get { return _Pitch; }
            set { _Pitch = value; }
        }

        /// <summary>
        /// Получает или задает признак шага резьбы:
        /// 0 - крупный,
        /// 1 - мелкий.
        /// </summary>
        /// <value>
        /// Признак шага резьбы.
        /// </value>
        public int PitchType
        {
            get { return _PitchType; }
            set { _PitchType = value; }
        }

        /// <summary>
        /// Получает или задает условный диаметр резьбы.
        /// </summary>
        /// <value>
        /// Условный диаметр резьбы.
        /// </value>
        public string DiameterDesignation
        {
            get { return _DiameterDesignation; }
            // Null is stored as an empty string so that ToByteArray can write the field, since
            // BinaryWriter.Write(string) throws on null.
            set { _DiameterDesignation = value ?? string.Empty; }
        }

        /// <summary>
        /// Получает или задает поле допуска или класс точности резьбы.
        /// </summary>
        /// <value>
        /// Поле допуска или класс точности резьбы.
        /// </value>
        public string Tolerance
        {
            get { return _Tolerance; }
            // Null becomes an empty string here too, for the same reason, and so that ToString can
            // test for an empty tolerance only.
            set { _Tolerance = value ?? string.Empty; }
        }

        /// <summary>
        /// Получает или задает длину свинчивания резьбы.
        /// </summary>
        /// <value>
        /// Длина свинчивания резьбы.
        /// </value>
        public double EngagementLength
        {
            get { return _EngagementLength; }
            set { _EngagementLength = value; }
        }

        /// <summary>
        /// Получает или задает признак уменьшенной длины свинчивания резьбы.
        /// </summary>
        /// <value>
        /// Признак уменьшенной длины свинчивания резьбы.
        /// </value>
        public bool IsEngagementLengthSmaller
        {
            get { return _IsEngagementLengthSmaller; }
            set { _IsEngagementLengthSmaller = value; }
        }

        /// <summary>
        /// Получает или задает признак нормальной длины свинчивания резьбы.
        /// </summary>
        /// <value>
        /// Признак нормальной длины свинчивания резьбы.
        /// </value>
        public bool IsEngagementLengthNormal
        {
            get { return _IsEngagementLengthNormal; }
            set { _IsEngagementLengthNormal = value; }
        }

        /// <summary>
        /// Получает или задает длину нарезанной резьбы.
        /// </summary>
        /// <value>
        /// Длина нарезанной резьбы.
        /// </value>
        public double Length
        {
            get { return _Length; }
            set { _Length = value; }
        }

        /// <summary>
        /// Получает или задает смещение базовой плоскости.
        /// </summary>
        /// <value>
        /// Смещение базовой плоскости.
        /// </value>
        public double BaseplaneShift
        {
            get { return _BaseplaneShift; }
            set { _BaseplaneShift = value; }
        }

        /// <summary>
        /// The tolerance on the base-plane shift is serialized and compared with the other fields
        /// but never appears in the rendered designation.
        /// </summary>
        public double BaseplaneShiftTolerance
        {
            get { return _BaseplaneShiftTolerance; }
            set { _BaseplaneShiftTolerance = value; }
        }

        /// <summary>
        /// Получает новый экземпляр <see cref="ThreadValue"/> из массива байт.
        /// </summary>
        /// <param name="data">Массив байт.</param>
        /// <returns>Экземпляр <see cref="ThreadValue"/>.</returns>
        /// <exception cref="UnsupportedVersionException">Указано не поддерживаемое в данной версии значение версии.</exception>
        /// <exception cref="UnsupportedFormatException">Данные не могут быть преобразованы в экземпляр <see cref="ThreadValue"/>.</exception>
        public static ThreadValue FromByteArray(byte[] data)
        {
            // The instance starts with the defaults, but every field is overwritten below, so
            // _Kind ends up as stored in the data and not the default of 1.
            var value = new ThreadValue();
            using (var stream = new MemoryStream(data))
            using (var reader = new BinaryReader(stream, Encoding.UTF8))
            {
                try
                {
                    // The first byte is the format version, and only version 2 is accepted. That
                    // is the layout written by ToByteArray.
                    var version = (int)reader.ReadByte();
                    if (version != 2)
                    {
                        // This is thrown inside the try, so the catch below wraps it in
                        // UnsupportedFormatException, and callers never see the version exception
                        // directly.
                        throw new UnsupportedVersionException();
                    }

                    // The read order must match the write order in ToByteArray exactly, because
                    // the stream has no field tags. If a field is reordered on one side only,
                    // every later field is misread.
                    value._Type = reader.ReadInt32();
                    value._Kind = reader.ReadInt32();
                    value._Direction = reader.ReadInt32();
                    value._StartWindingCount = reader.ReadInt32();
                    value._Diameter = reader.ReadDouble();
                    // Strings are read with a 7-bit length prefix in UTF-8, matching
                    // BinaryWriter.Write(string) in ToByteArray.
                    value._DiameterDesignation = reader.ReadString();
                    value._Pitch = reader.ReadDouble();
                    value._PitchType = reader.ReadInt32();
                    value._Tolerance = reader.ReadString();
                    value._EngagementLength = reader.ReadDouble();
                    value._IsEngagementLengthSmaller = reader.ReadBoolean();
                    value._IsEngagementLengthNormal = reader.ReadBoolean();
                    value._Length = reader.ReadDouble();
                    value._BaseplaneShift = reader.ReadDouble();
                    value._BaseplaneShiftTolerance = reader.ReadDouble();
                }
                catch (Exception exception)
                {
                    // Every failure, including a truncated stream (EndOfStreamException) and a
                    // version mismatch, is reported as one format error with the cause attached.
                    throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported, exception);
                }

                return value;
            }
        }

        /// <summary>
        /// Получает новый экземпляр <see cref="ThreadValue"/> из JSON данных.
        /// </summary>
        /// <param name="data">JSON данных.</param>
        /// <returns>Экземпляр <see cref="ThreadValue"/>.</returns>
        /// <exception cref="ArgumentNullException">Передано пустое значение.</exception>
        /// <exception cref="ArgumentException">Передана пустая строка.</exception>
        /// <exception cref="UnsupportedFormatException">Данные не могут быть преобразованы в экземпляр <see cref="ThreadValue"/>.</exception>
        public static ThreadValue FromJson(string data)
        {
            // The deserializer throws JsonException on malformed text and ArgumentNullException on
            // a null string, and neither is wrapped here. A literal "null" document gives a null
            // model and is handled below.
            var model = JsonSerializer.Deserialize<ThreadValueDto>(data);
            if (model is null)
            {
                throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
            }

            return new ThreadValue(model);
        }

        /// <summary>
        /// Очищает текущее значение.
        /// </summary>
        public override void Clear()
        {
            // Clear restores the same state as a new instance, including _Kind = 1, which is the
            // non-zero default of the field.
            _Type = 0;
            _Kind = 1;
            _Direction = 0;
            _StartWindingCount = 0;
            _Diameter = 0d;
            _Pitch = 0d;
            _PitchType = 0;
            _DiameterDesignation = string.Empty;
            _Tolerance = string.Empty;
            _EngagementLength = 0d;
            _IsEngagementLengthSmaller = false;
            _IsEngagementLengthNormal = false;
            _Length = 0d;
            _BaseplaneShift = 0d;
            _BaseplaneShiftTolerance = 0d;
        }
        
        /// <summary>
        /// Создает новый экземпляр <see cref="ThreadValue"/>, представляющий копию текущего экземпляра.
        /// </summary>
        /// <returns>Копия текущего экземпляра <see cref="ThreadValue"/>.</returns>
        public ThreadValue Clone()
        {
            // The string fields are shared with the original, which is safe because strings are
            // immutable. All other fields are value types, so the copy is complete.
            return new ThreadValue
            {
                _Type = _Type,
                _Kind = _Kind,
                _Direction = _Direction,
                _StartWindingCount = _StartWindingCount,
                _Diameter = _Diameter,
                _Pitch = _Pitch,
                _PitchType = _PitchType,
                _DiameterDesignation = _DiameterDesignation,
                _Tolerance = _Tolerance,
                _EngagementLength = _EngagementLength,
                _IsEngagementLengthSmaller = _IsEngagementLengthSmaller,
                _IsEngagementLengthNormal = _IsEngagementLengthNormal,
                _Length = _Length,
                _BaseplaneShift = _BaseplaneShift,
                _BaseplaneShiftTolerance = _BaseplaneShiftTolerance
            };
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Сравнивает текущее значение со значением <paramref name="value"/> посредством сравнения каждого из свойств.
        /// </summary>
        /// <param name="value">Значение, с которым необходимо сравнить текущее значение.</param>
        /// <param name="method">Метод сравнения.</param>
        /// <returns>Значение <b>true</b> если текущее значение равно значению, переданному в параметре <paramref name="value"/>; в противном случае - значение <b>false</b>.</returns>
        /// <exception cref="UnsupportedComparisonMethodException">Неподдерживаемый метод сравнения.</exception>
        public override bool Compare(object value, ComparisonMethod method)
        {
            // A double is compared only against the nominal diameter and only for Equal or
            // NotEqual. Any other value type compares as not equal.
            if (value is null)
            {
                return false;
            }

            if (value is double x)
            {
                return Compare(x, method);
            }

            // Any other type, or a null ThreadValue, gives false for every method, including
            // NotEqual.
            return value is ThreadValue y && Compare(y, method);
        }

        /// <summary>
        /// Получает представление значения в виде массива байт.
        /// </summary>
        /// <returns>Представление в виде массива байт.</returns>
        public override byte[] ToByteArray()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                // The version byte must stay 2 while the field list is unchanged, because
                // FromByteArray rejects any other value.
                writer.Write((byte)2);
                writer.Write(_Type);
                writer.Write(_Kind);
                writer.Write(_Direction);
                writer.Write(_StartWindingCount);
                writer.Write(_Diameter);
                writer.Write(_DiameterDesignation);
                writer.Write(_Pitch);
                writer.Write(_PitchType);
                writer.Write(_Tolerance);
                writer.Write(_EngagementLength);
                writer.Write(_IsEngagementLengthSmaller);
                writer.Write(_IsEngagementLengthNormal);
                writer.Write(_Length);
                writer.Write(_BaseplaneShift);
                writer.Write(_BaseplaneShiftTolerance);
                // Flush before ToArray so that no buffered bytes are missing from the returned
                // array.
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Выполняет преобразования значения в его эквивалентное строковое представление, используя <see cref="Globals.DefaultToStringCulture"/>.
        /// </summary>
        /// <returns>Строковое представление текущего значения.</returns>
        public override string ToString()
        {
            return ToString(string.Empty, Globals.DefaultToStringCulture);
        }

        /// <summary>
        /// Выполняет преобразования значения в его эквивалентное строковое представление, используя переданные параметры форматирования, характерные для текущего языкового соглашения и формата.
        /// </summary>
        /// <param name="format">Формат.</param>
        /// <param name="formatProvider">Провайдер форматирования или <b>null</b> для использования <see cref="Globals.DefaultToStringCulture"/>.</param>
        /// <returns>Строковое представление текущего значения.</returns>
        public override string ToString(string format, IFormatProvider formatProvider)
        {
            // A null provider falls back to the same default culture as the parameterless
            // overload, so numbers are always formatted the same way.
            formatProvider ??= Globals.DefaultToStringCulture;
            var builder = new StringBuilder();

            string lengthDesignation = string.Empty;

            // The length suffix is S when the engagement length is reduced and L when it is
            // neither reduced nor normal. It is empty only when the length is marked normal.
            if (!_IsEngagementLengthNormal)
            {
                lengthDesignation = _IsEngagementLengthSmaller ? "S" : "L";
            }

            // Each Type code selects one designation layout. An unlisted code, including 1,
            // produces an empty string.
            switch (_Type)
            {
                case 0:
                    builder.Append('M');
                    // The no-break space keeps the letter code and the size on one line.
                    builder.Append('\u00A0');
                    builder.Append(_Diameter.ToString(formatProvider));
                    if (_StartWindingCount > 1)
                    {
                        // For a multi-start thread the lead is the pitch times the number of
                        // starts. For example, pitch 1.5 with 2 starts gives "M 16xPh3P1.5".
                        builder.Append($"xPh{(_Pitch * _StartWindingCount).ToString(formatProvider)}P{_Pitch.ToString(formatProvider)}");
                    }
                    else
                        if (_PitchType == 1)
                    {
                        builder.Append('x');
                        builder.Append(_Pitch.ToString(formatProvider));
                    }
                    if (string.IsNullOrEmpty(_Tolerance) == false)
                    {
                        // This hyphen is the non-breaking U+2011, not an ASCII hyphen, so the
                        // designation is not split across lines. Keep it when editing.
                        builder.Append('‑');
                        builder.Append(_Tolerance);
                    }

                    // The length appears only when it is positive, not marked normal, and the
                    // diameter is at least 1. The suffix then wraps it, for example "S(8)". It is
                    // a bare number only when the flags leave lengthDesignation empty, which here
                    // cannot happen.
                    if ((_EngagementLength > 0) && (_IsEngagementLengthNormal == false) && (_Diameter >= 1))
                    {
                        builder.Append('‑');
                        if (string.IsNullOrEmpty(lengthDesignation))
                        {
                            builder.Append(_EngagementLength.ToString(formatProvider));
                        }
                        else
                        {
                            builder.Append($"{lengthDesignation}({_EngagementLength.ToString(formatProvider)})");
                        }
                    }

                    if (_Direction == 1)
                    {
                        builder.Append("‑LH");
                    }
                    break;
                case 2:
                    builder.Append($"Tr\u00A0{_Diameter.ToString(formatProvider)}x{_Pitch.ToString(formatProvider)}");
                    if (_Direction == 1)
                    {
                        builder.Append("\u00A0LH");
                    }
                    if (string.IsNullOrEmpty(_Tolerance) == false)
                    {
                        builder.Append('‑');
                        builder.Append(_Tolerance);
                    }
                    // For this type a reduced length is never shown, and a length that is neither
                    // reduced nor normal is shown as a bare number with no L.
                    if ((_EngagementLength > 0) && (IsEngagementLengthNormal == false) && (IsEngagementLengthSmaller == false))
                    {
                        builder.Append('‑');
                        builder.Append(_EngagementLength.ToString(formatProvider));
                    }
                    break;
                case 3:
                    // Multi-start form: the first number after "x" is the lead (pitch × starts)
                    // and the pitch follows in parentheses. For example, diameter 20, pitch 2 and
                    // 2 starts gives "Tr 20x4 (P2)". With 0 starts the lead renders as 0.
                    builder.Append($"Tr\u00A0{_Diameter.ToString(formatProvider)}x{(_Pitch * _StartWindingCount).ToString(formatProvider)}\u00A0(P{_Pitch.ToString(formatProvider)})");
                    if (_Direction == 1)
                    {
                        builder.Append("\u00A0LH");
                    }
                    if (string.IsNullOrEmpty(_Tolerance) == false)
                    {
                        builder.Append('‑');
                        builder.Append(_Tolerance);
                    }

                    // Here the engagement length is shown only when it differs exactly from the
                    // cut length. This is an exact double comparison, not AlmostEquals.
                    if ((_EngagementLength > 0) && (_EngagementLength.Equals(_Length) == false))
                    {
                        builder.Append('‑');
                        builder.Append(_EngagementLength.ToString(formatProvider));
                    }
                    break;
                case 4:
                    builder.Append('S');
                    builder.Append('\u00A0');
                    builder.Append(_Diameter.ToString(formatProvider));
                    if (_StartWindingCount > 1)
                    {
                        // The trailing no-break space after the pitch is part of the multi-start
                        // output and appears before any LH or tolerance that follows.
                        builder.Append($"x{(_Pitch * _StartWindingCount).ToString(formatProvider)}\u00A0(P{_Pitch.ToString(formatProvider)})\u00A0");
                    }
                    else
                    {
                        builder.Append('x');
                        builder.Append(_Pitch.ToString(formatProvider));
                    }
                    if (_Direction == 1)
                    {
                        builder.Append("\u00A0LH");
                    }
                    if (string.IsNullOrEmpty(_Tolerance) == false)
                    {
                        builder.Append('‑');
                        builder.Append(_Tolerance);
                    }
                    if ((_EngagementLength > 0) && (IsEngagementLengthNormal == false) && (IsEngagementLengthSmaller == false))
                    {
                        builder.Append('‑');
                        builder.Append(_EngagementLength.ToString(formatProvider));
                    }
                    break;
                case 5:
                    // This type is rendered from the designation string, not the numeric diameter.
                    // An empty designation yields an empty string.
                    if (string.IsNullOrEmpty(_DiameterDesignation) == false)
                    {
                        builder.Append('G');
                        builder.Append('\u00A0');
                        builder.Append(_DiameterDesignation);
                        if (_Direction == 1)
                        {
                            builder.Append("\u00A0LH");
                        }
                        if (string.IsNullOrEmpty(_Tolerance) == false)
                        {
                            builder.Append('‑');
                            builder.Append(_Tolerance);
                        }
                        if ((_EngagementLength > 0) && (IsEngagementLengthNormal == false) && (IsEngagementLengthSmaller == false))
                        {
                            builder.Append('‑');
                            builder.Append(_EngagementLength.ToString(formatProvider));
                        }
                    }
                    break;
                case 6:
                    builder.Append($"MK\u00A0{_Diameter.ToString(formatProvider)}x{_Pitch.ToString(formatProvider)}");
                    if (_Direction == 1)
                    {
                        builder.Append("\u00A0LH");
                    }
                    builder.Append('\u00A0');
                    builder.Append(Resources.ThreadValue_GOST25229_82);
                    break;
                case 7:
                    if (string.IsNullOrEmpty(_DiameterDesignation) == false)
                    {
                        // A Kind of 0 selects the "Rc" prefix, and every other Kind gives "R".
                        builder.Append((_Kind == 0) ? "Rc\u00A0" : "R\u00A0");
                        builder.Append(_DiameterDesignation);
                        if (_Direction == 1)
                        {
                            builder.Append("\u00A0LH");
                        }
                    }
                    break;
                case 8:
                    if (string.IsNullOrEmpty(_DiameterDesignation) == false)
                    {
                        builder.Append('K');
                        builder.Append('\u00A0');
                        builder.Append(_DiameterDesignation);
                        // A literal inch mark follows the designation.
                        builder.Append('"');
                        if (_Direction == 1)
                        {
                            builder.Append("\u00A0LH");
                        }
                        builder.Append('\u00A0');
                        builder.Append(Resources.ThreadValue_GOST6111_52);
                    }
                    break;
                case 9:
                    builder.Append($"MJ\u00A0{_Diameter.ToString(formatProvider)}x{_Pitch.ToString(formatProvider)}");
                    if (string.IsNullOrEmpty(_Tolerance) == false)
                    {
                        builder.Append('‑');
                        builder.Append(_Tolerance);
                    }
                    if (_Direction == 1)
                    {
                        builder.Append("‑LH");
                    }
                    break;
                case 10:
                    builder.Append($"S\u00A045°\u00A0");
                    builder.Append(_Diameter.ToString(formatProvider));
                    if (_StartWindingCount > 1)
                    {
                        builder.Append($"x{(_Pitch * _StartWindingCount).ToString(formatProvider)}\u00A0(P{_Pitch.ToString(formatProvider)})\u00A0");
                    }
                    else
                    {
                        builder.Append('x');
                        builder.Append(_Pitch.ToString(formatProvider));
                    }
                    if (_Direction == 1)
                    {
                        builder.Append("\u00A0LH");
                    }
                    if (string.IsNullOrEmpty(_Tolerance) == false)
                    {
                        builder.Append('‑');
                        builder.Append(_Tolerance);
                    }
                    // Unlike types 2 and 4, a reduced length is still printed for this type,
                    // because only the normal flag suppresses it.
                    if ((_EngagementLength > 0) && (IsEngagementLengthNormal == false))
                    {
                        builder.Append('‑');
                        builder.Append(_EngagementLength.ToString(formatProvider));
                    }
                    break;
                case 11:
                    builder.Append($"Kp\u00A0{_Diameter.ToString(formatProvider)}x{_Pitch.ToString(formatProvider)}\u00A0{Resources.ThreadValue_GOST13536_68}");
                    break;
            }

            return builder.ToString();
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="ThreadValueDto"/> на основе текущего экземпляра.
        /// </summary>
        /// <returns>Экземпляр класса <see cref="ThreadValueDto"/>, представляющий текущее значение.</returns>
        public ThreadValueDto ToDto()
        {
            return new ThreadValueDto
            {
                Type = _Type,
                Kind = _Kind,
                Direction = _Direction,
                StartWindingCount = _StartWindingCount,
                Diameter = _Diameter,
                Pitch = _Pitch,
                PitchType = _PitchType,
                DiameterDesignation = _DiameterDesignation,
                Tolerance = _Tolerance,
                EngagementLength = _EngagementLength,
                IsEngagementLengthSmaller = _IsEngagementLengthSmaller,
                IsEngagementLengthNormal = _IsEngagementLengthNormal,
                Length = _Length,
                BaseplaneShift = _BaseplaneShift,
                BaseplaneShiftTolerance = _BaseplaneShiftTolerance
            };
        }

        /// <summary>
        /// Указывает, равно ли текущее значение значению, передаваемому в параметре <paramref name="other"/>.
        /// </summary>
        /// <param name="other">Значение для сравнения.</param>
        /// <returns>Значение <b>true</b> если текущее значение равно значению, переданному в параметре <paramref name="other"/>; в противном случае - значение <b>false</b>.</returns>
        public bool Equals(ThreadValue other)
        {
            // Equality goes through the tolerant Compare, so two values that compare equal may
            // still differ slightly in their stored doubles.
            return Compare(other, ComparisonMethod.Equals);
        }

        /// <summary>
        /// Сравнивает текущее значение со значением <paramref name="value"/> посредством сравнения каждого из свойств.
        /// </summary>
        /// <param name="value">Значение, с которым необходимо сравнить текущее значение.</param>
        /// <param name="method">Метод сравнения.</param>
        /// <returns>Значение <b>true</b> если текущее значение равно значению, переданному в параметре <paramref name="value"/>; в противном случае - значение <b>false</b>.</returns>
        /// <exception cref="UnsupportedComparisonMethodException">Неподдерживаемый метод сравнения.</exception>
        private bool Compare(double value, ComparisonMethod method)
        {
            return method switch
            {
                ComparisonMethod.Equals => _Diameter.AlmostEquals(value),
                ComparisonMethod.NotEquals => !_Diameter.AlmostEquals(value),
                _ => throw new UnsupportedComparisonMethodException(method)
            };
        }

        /// <summary>
        /// Сравнивает текущее значение со значением <paramref name="value"/> посредством сравнения каждого из свойств.
        /// </summary>
        /// <param name="value">Значение, с которым необходимо сравнить текущее значение.</param>
        /// <param name="method">Метод сравнения.</param>
        /// <returns>Значение <b>true</b> если текущее значение равно значению, переданному в параметре <paramref name="value"/>; в противном случае - значение <b>false</b>.</returns>
        /// <exception cref="UnsupportedComparisonMethodException">Неподдерживаемый метод сравнения.</exception>
        private bool Compare(ThreadValue value, ComparisonMethod method)
        {
            if (value is null)
            {
                return false;
            }

            // Doubles are compared with AlmostEquals and strings ordinally, so "m" and "M" differ
            // while near-identical sizes match.
            var result =
                _Type == value.Type &&
                _Kind == value.Kind &&
                _Direction == value.Direction &&
                _StartWindingCount == value.StartWindingCount &&
                _Diameter.AlmostEquals(value.Diameter) &&
                _Pitch.AlmostEquals(value.Pitch) &&
                _PitchType == value.PitchType &&
                string.CompareOrdinal(_DiameterDesignation, value.DiameterDesignation) == 0 &&
                string.CompareOrdinal(_Tolerance, value.Tolerance) == 0 &&
                _EngagementLength.AlmostEquals(value.EngagementLength) &&
                _IsEngagementLengthSmaller == value.IsEngagementLengthSmaller &&
                _IsEngagementLengthNormal == value.IsEngagementLengthNormal &&
                _Length.AlmostEquals(value.Length) &&
                _BaseplaneShift.AlmostEquals(value.BaseplaneShift) &&
                _BaseplaneShiftTolerance.AlmostEquals(value.BaseplaneShiftTolerance);

            // Only Equal and NotEqual are defined. Ordering methods throw, since the value has no
            // single natural order.
            return method switch
            {
                ComparisonMethod.Equals => result,
                ComparisonMethod.NotEquals => !result,
                _ => throw new UnsupportedComparisonMethodException(method)
            };
        }
    }
}
