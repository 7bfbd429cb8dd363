/*
 * Stores a nominal number with upper and lower deviations, a tolerance-field string, a symbol,
 * brackets, surrounding text, a unit id and display flags. It turns them into text, a versioned
 * binary form, a DTO for JSON, and equality results. Values arrive through the DTO constructor,
 * FromJson or FromByteArray. ToByteArray writes layout version 5, and FromByteArray reads that
 * layout as well as versions 2 to 4. ToString chooses between a builder that wraps the text in
 * arc, frame and underline markup tags and a plain builder; both convert numbers through the unit
 * found in UnitsDirectory. Comparison with a double looks at the nominal value only, while
 * comparison with another dimension checks every field and supports only Equals and NotEquals.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Text.Json;

using Welletec.ComplexValues.DataModels;
using Welletec.Data;
using Welletec.Extensions;
using Welletec.Measurements;

namespace Welletec.ComplexValues
{
    /// <summary>
    /// Размер
    /// </summary>
    [DisplayName(typeof(Resources), nameof(Resources.DimensionValue), "Размер")]
    public sealed class DimensionValue : ComplexValue, ICloneable, IEquatable<DimensionValue>
    {
        private double _Value;
        private double _UpperDeviation;
        private double _LowerDeviation;
        /// <summary>
        /// String fields stay non-null once set through the constructors, setters, Clear or
        /// FromByteArray. ToByteArray relies on this because BinaryWriter.Write(string) throws on
        /// null.
        /// </summary>
        private string _ToleranceExtent = string.Empty;
        private DimensionFormType _FormType;
        /// <summary>
        /// ShowDeviations and ShowToleranceExtent start as true, the same values Clear restores, so
        /// a new dimension prints its deviations and tolerance field unless they are turned off.
        /// </summary>
        private bool _ShowDeviations = true;
        private bool _ShowToleranceExtent = true;

        private bool _ShowFrame;
        private bool _ShowUnderline;
        private Brackets _Brackets;
        private string _TextBefore = string.Empty;
        private string _TextAfter = string.Empty;

        private DimensionSymbol _Symbol;
        /// <summary>
        /// A new dimension starts with Globals.MmUnitId. FromByteArray also compares against this
        /// id to set ShowMeasurementUnit for layouts older than version 5.
        /// </summary>
        private string _MeasurementUnitId = Globals.MmUnitId;
        private bool _ShowArc;
        private bool _ShowMeasurementUnit;

        public DimensionValue()
        {
        }

        /// <summary>
        /// data must not be null, because its members are read without a check. Null strings in the
        /// DTO become empty, except a null unit id, which falls back to Globals.MmUnitId.
        /// </summary>
        public DimensionValue(DimensionValueDto data)
        {
            this._Value = data.Value;
            this._UpperDeviation = data.UpperDeviation;
            this._LowerDeviation = data.LowerDeviation;
            this._ToleranceExtent = data.ToleranceExtent ?? string.Empty;
            this._FormType = data.FormType;
            this._ShowDeviations = data.ShowDeviations;
            this._ShowToleranceExtent = data.ShowToleranceExtent;
            this._ShowFrame = data.ShowFrame;
            this._ShowUnderline = data.ShowUnderline;
            this._Brackets = data.Brackets;
            this._TextBefore = data.TextBefore ?? string.Empty;
            this._TextAfter = data.TextAfter ?? string.Empty;
            this._Symbol = data.Symbol;
            this._MeasurementUnitId = data.MeasurementUnitId ?? Globals.MmUnitId;
            this._ShowArc = data.ShowArc;
            this._ShowMeasurementUnit = data.ShowMeasurementUnit;
        }

        /// <summary>
        /// Число (номинальное значение)
        /// </summary>
        public double Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                this._Value = value;
            }
        }

        /// <summary>
        /// Верхнее отклонение
        /// </summary>
        public double UpperDeviation
        {
            get
            {
                return this._UpperDeviation;
            }
            set
            {
                this._UpperDeviation = value;
            }
        }

        /// <summary>
        /// Нижнее отклонение
        /// </summary>
        public double LowerDeviation
        {
            get
            {
                return this._LowerDeviation;
            }
            set
            {
                this._LowerDeviation = value;
            }
        }

        /// <summary>
        /// Поле допуска.
        /// Если задано, то перед этим полем ставится номинал, а после - отклонения.
        /// </summary>
        public string ToleranceExtent
        {
            get
            {
                return this._ToleranceExtent;
            }
            set
            {
                this._ToleranceExtent = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Тип допуска формы
        /// </summary>
        public DimensionFormType FormType
        {
            get
            {
                return this._FormType;
            }
            set
            {
                this._FormType = value;
            }
        }

        /// <summary>
        /// Выводить отклонения
        /// </summary>
        public bool ShowDeviations
        {
            get
            {
                return this._ShowDeviations;
            }
            set
            {
                this._ShowDeviations = value;
            }
        }

        /// <summary>
        /// Выводить поле допуска
        /// </summary>
        public bool ShowToleranceExtent
        {
            get
            {
                return this._ShowToleranceExtent;
            }
            set
            {
                this._ShowToleranceExtent = value;
            }
        }

        /// <summary>
        /// Размер окружен рамкой
        /// </summary>
        public bool ShowFrame
        {
            get
            {
                return this._ShowFrame;
            }
            set
            {
                this._ShowFrame = value;
            }
        }

        /// <summary>
        /// Размер подчеркнут
        /// </summary>
        public bool ShowUnderline
        {
            get
            {
                return this._ShowUnderline;
            }
            set
            {
                this._ShowUnderline = value;
            }
        }

        /// <summary>
        /// Скобки для справочного размера
        /// </summary>
        public Brackets Brackets
        {
            get
            {
                return this._Brackets;
            }
            set
            {
                this._Brackets = value;
            }
        }

        /// <summary>
        /// Текст перед размером
        /// </summary>
        public string TextBefore 
        { 
            get
            {
                return this._TextBefore;
            }
            set
            {
                this._TextBefore = value ?? string.Empty;
            } 
        }

        /// <summary>
        /// Текст после размера
        /// </summary>
        public string TextAfter 
        { 
            get
            {
                return this._TextAfter;
            }
            set
            {
                this._TextAfter = value ?? string.Empty;
            } 
        }

        /// <summary>
        /// Перед размером вставляется символ
        /// (диаметр, радиус и т.п.)
        /// </summary>
        public DimensionSymbol Symbol
        {
            get
            {
                return this._Symbol;
            }
            set
            {
                this._Symbol = value;
            }
        }

        /// <summary>
        /// Идентификатор единицы измерения.
        /// </summary>
        public string MeasurementUnitId
        {
            get
            {
                return this._MeasurementUnitId;
            }
            set
            {
                // Null becomes an empty string here, not Globals.MmUnitId. An id that
                // UnitsDirectory does not know leaves numbers unconverted and hides the unit
                // designation in both string builders.
                this._MeasurementUnitId = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Размер окружен скобкой (дуга)
        /// </summary>
        public bool ShowArc
        {
            get
            {
                return this._ShowArc;
            }
            set
            {
                this._ShowArc = value;
            }
        }

        /// <summary>
        /// Выводить обозначение единицы измерения.
        /// </summary>
        public bool ShowMeasurementUnit
        {
            get
            {
                return this._ShowMeasurementUnit;
            }
            set
            {
                this._ShowMeasurementUnit = value;
            }
        }

        /// <summary>
        /// Reads the fields in the same order ToByteArray writes them, and the leading version byte
        /// decides which optional fields are present. Failures inside the try, such as an
        /// unsupported version or a stream that ends early, surface as UnsupportedFormatException
        /// with the original as inner exception. A null array is rejected first with
        /// ArgumentNullException.
        /// </summary>
        public static new DimensionValue FromByteArray(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // Starts from a new instance, so a field that an older version does not store keeps
            // its initial value: ShowArc stays false before version 3.
            var result = new DimensionValue();
            // ReadString expects the length-prefixed UTF-8 strings that BinaryWriter.Write(string)
            // produces with the same encoding.
            using (var stream = new MemoryStream(data))
            using (var reader = new BinaryReader(stream, Encoding.UTF8))
            {
                try 
                {
                    var version = reader.ReadByte();
                    // The throw happens inside the try, so a version byte of 1 or 6 reaches the
                    // caller as UnsupportedFormatException wrapping UnsupportedVersionException.
                    if (version < 2 || version > 5)
                    {
                        throw new UnsupportedVersionException();
                    }

                    result._Value = reader.ReadDouble();
                    result._UpperDeviation = reader.ReadDouble();
                    result._LowerDeviation = reader.ReadDouble();
                    result._ToleranceExtent = reader.ReadString();
                    // Versions 2 and 3 carry four extra bytes at this point, and skipping them
                    // keeps every following read aligned.
                    if (version < 4)
                    {
                        // В старых версиях здесь хранилось целое число,
                        // которое больше не используется.
                        _ = reader.ReadInt32();
                    }

                    // Enum bytes are cast without a range check, so an out-of-range byte becomes
                    // an undefined member instead of an error. The symbol and bracket switches in
                    // the builders then add nothing for it.
                    result._FormType = (DimensionFormType)reader.ReadByte();
                    result._ShowDeviations = reader.ReadBoolean();
                    result._ShowToleranceExtent = reader.ReadBoolean();
                
                    result._ShowFrame = reader.ReadBoolean();
                    result._ShowUnderline = reader.ReadBoolean();
                    result._Brackets = (Brackets)reader.ReadByte();
                    result._TextBefore = reader.ReadString();
                    result._TextAfter = reader.ReadString();

                    result._Symbol = (DimensionSymbol)reader.ReadByte();
                    result._MeasurementUnitId = reader.ReadString();

                    if (version >= 3)
                    {
                        result._ShowArc = reader.ReadBoolean();
                    }

                    if (version >= 5)
                    {
                        result._ShowMeasurementUnit = reader.ReadBoolean();
                    }
                    else
                    {
                        // Для предыдущей версии объекта оставляем
                        // сохранённую единицу измерения.
                        result._ShowMeasurementUnit = result._MeasurementUnitId != Globals.MmUnitId;
                    }
                }
                catch (Exception ex)
                {
                    // The UnsupportedVersionException thrown above is wrapped here as well, so
                    // callers see a single exception type for any unreadable byte array.
                    throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported, ex);
                }

                return result;
            }
        }

        /// <summary>
        /// A JSON literal null deserializes to a null DTO and is reported as
        /// UnsupportedFormatException. Malformed text or a null string raises the serializer's own
        /// exception, which is not wrapped.
        /// </summary>
        public static new DimensionValue FromJson(string data)
        {
            var dto = JsonSerializer.Deserialize<DimensionValueDto>(data);
            if (dto == null)
            {
                throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
            }
            
            return new DimensionValue(dto);
        }

        /// <summary>
        /// The strings, flags and unit id go back to the same values as the field initializers.
        /// FormType, Brackets and Symbol are set explicitly to Hole, None and Length.
        /// </summary>
        public override void Clear()
        {
            this._Value = default;
            this._UpperDeviation = default;
            this._LowerDeviation = default;
            this._ToleranceExtent = string.Empty;
            this._FormType = DimensionFormType.Hole;
            this._ShowDeviations = true;
            this._ShowToleranceExtent = true;
        
            this._ShowFrame = false;
            this._ShowUnderline = false;
            this._Brackets = ComplexValues.Brackets.None;
            this._TextBefore = string.Empty;
            this._TextAfter = string.Empty;

            this._Symbol = DimensionSymbol.Length;
            this._MeasurementUnitId = Globals.MmUnitId;
            this._ShowArc = false;
            this._ShowMeasurementUnit = false;
        }

        /// <summary>
        /// Copies every field one by one. All fields are value types or immutable strings, so the
        /// copy shares no mutable state. A new field has to be added here and also in ToDto,
        /// Compare, ToByteArray and FromByteArray.
        /// </summary>
        public DimensionValue Clone()
        {
            return new DimensionValue
            {
                _Value = this._Value,
                _UpperDeviation = this._UpperDeviation,
                _LowerDeviation = this._LowerDeviation,
                _ToleranceExtent = this._ToleranceExtent,
                _FormType = this._FormType,
                _ShowDeviations = this._ShowDeviations,
                _ShowToleranceExtent = this._ShowToleranceExtent,
                
                _ShowFrame = this._ShowFrame,
                _ShowUnderline = this._ShowUnderline,
                _Brackets = this._Brackets,
                _TextBefore = this._TextBefore,
                _TextAfter = this._TextAfter,

                _Symbol = this._Symbol,
                _MeasurementUnitId = this._MeasurementUnitId,
                _ShowArc = this._ShowArc,
                _ShowMeasurementUnit = this._ShowMeasurementUnit
            };
        }

        /// <summary>
        /// The explicit interface member lets the public Clone return DimensionValue while
        /// ICloneable still receives an object.
        /// </summary>
        object ICloneable.Clone() => this.Clone();

        /// <summary>
        /// Accepts either a plain double, compared against the nominal value only, or another
        /// DimensionValue, compared field by field. Null or any other type gives false for every
        /// method, even NotEquals.
        /// </summary>
        public override bool Compare(object value, ComparisonMethod method)
        {
            if (value == null)
            {
                return false;
            }

            // Only a boxed double matches this pattern. A boxed int or float falls through to
            // false.
            if (value is double d)
            {
                return this.Compare(d, method);
            }
            else if (value is DimensionValue v)
            {
                return this.Compare(v, method);
            }

            return false;
        }

        /// <summary>
        /// Writes layout version 5: nominal, deviations, tolerance field, form type byte, flags,
        /// brackets byte, texts, symbol byte, unit id, ShowArc and ShowMeasurementUnit.
        /// FromByteArray must read in exactly this order, and a changed layout needs a new version
        /// byte and a matching branch there.
        /// </summary>
        public override byte[] ToByteArray()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                writer.Write((byte)5); // Версия объекта

                writer.Write(this._Value);
                writer.Write(this._UpperDeviation);
                writer.Write(this._LowerDeviation);
                writer.Write(this._ToleranceExtent);
                writer.Write((byte)this._FormType);
                writer.Write(this._ShowDeviations);
                writer.Write(this._ShowToleranceExtent);
                
                writer.Write(this._ShowFrame);
                writer.Write(this._ShowUnderline);
                writer.Write((byte)this._Brackets);
                writer.Write(this._TextBefore);
                writer.Write(this._TextAfter);

                writer.Write((byte)this._Symbol);
                writer.Write(this._MeasurementUnitId);
                writer.Write(this._ShowArc);
                writer.Write(this._ShowMeasurementUnit);

                // Flushing before ToArray makes sure any buffered bytes have reached the
                // MemoryStream.
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Возвращает строковое представление размера в текущей культуре.
        /// Строковое представление может содержать теги.
        /// Визуальное представление размера должно также отображать эти теги.
        /// </summary>
        public override string ToString()
        {
            return this.ToString(string.Empty, Globals.DefaultToStringCulture);
        }

        /// <summary>
        /// Возвращает строковое представление размера
        /// в заданном формате и культуре.
        /// </summary>
        public override string ToString(string format, IFormatProvider formatProvider)
        {
            // The normalized format decides the builder. Tagged goes to the markup builder, and
            // every other value goes to the plain builder, which only treats SimpleWithBrackets
            // differently.
            var f = EnsureFormat(format);
            // A null provider falls back to Globals.DefaultToStringCulture, the same culture the
            // parameterless ToString uses.
            formatProvider ??= Globals.DefaultToStringCulture;

            if (f == ComplexValueStringFormat.Tagged)
            {
                return this.ToTaggedString(formatProvider);
            }
            else
            {
                return this.ToSimpleString(formatProvider, f);
            }
        }

        /// <summary>
        /// Mirrors the fields one to one. Unlike DoubleValue.ToDto, an empty unit id is passed on
        /// as an empty string, and the DTO constructor only turns null into Globals.MmUnitId.
        /// </summary>
        public DimensionValueDto ToDto()
        {
            return new DimensionValueDto
            {
                Value = this._Value,
                UpperDeviation = this._UpperDeviation,
                LowerDeviation = this._LowerDeviation,
                ToleranceExtent = this._ToleranceExtent,
                FormType = this._FormType,
                ShowDeviations = this._ShowDeviations,
                ShowToleranceExtent = this._ShowToleranceExtent,
                
                ShowFrame = this._ShowFrame,
                ShowUnderline = this._ShowUnderline,
                Brackets = this._Brackets,
                TextBefore = this._TextBefore,
                TextAfter = this._TextAfter,

                Symbol = this._Symbol,
                MeasurementUnitId = this._MeasurementUnitId,
            
                ShowArc = this._ShowArc,
                ShowMeasurementUnit = this._ShowMeasurementUnit
            };
        }

        /// <summary>
        /// Goes through the field-by-field comparison, so a null argument gives false.
        /// </summary>
        public bool Equals(DimensionValue other) => this.Compare(other, ComparisonMethod.Equals);

        /// <summary>
        /// Equals and NotEquals use AlmostEquals, but the ordering methods use exact operators. Two
        /// values within the AlmostEquals tolerance can therefore count as equal and also as Less
        /// or Greater. Any other method throws UnsupportedComparisonMethodException.
        /// </summary>
        private bool Compare(double value, ComparisonMethod method)
        {
            switch (method)
            {
                case ComparisonMethod.Equals:
                    {
                        return this._Value.AlmostEquals(value);
                    }

                case ComparisonMethod.NotEquals:
                    {
                        return !this._Value.AlmostEquals(value);
                    }

                case ComparisonMethod.Less:
                    {
                        return this._Value < value;
                    }

                case ComparisonMethod.LessOrEquals:
                    {
                        return this._Value <= value;
                    }

                case ComparisonMethod.Greater:
                    {
                        return this._Value > value;
                    }

                case ComparisonMethod.GreaterOrEquals:
                    {
                        return this._Value >= value;
                    }

                default:
                    throw new UnsupportedComparisonMethodException(method);
            }
        }

        /// <summary>
        /// Only Equals and NotEquals are defined between two dimensions. Ordering methods throw,
        /// since a dimension has no single order once tolerances and flags are included.
        /// </summary>
        private bool Compare(DimensionValue value, ComparisonMethod method)
        {
            // Null is checked before the method, so a null dimension gives false even for
            // NotEquals or for an ordering method that would otherwise throw.
            if (value == null)
            {
                return false;
            }

            // Numbers are compared with AlmostEquals. ToleranceExtent, TextBefore and TextAfter
            // are compared ordinally and case-sensitively, while the unit id ignores case, so ids
            // that differ only in case count as equal.
            var result = this._Value.AlmostEquals(value.Value)
                && this._UpperDeviation.AlmostEquals(value.UpperDeviation)
                && this._LowerDeviation.AlmostEquals(value.LowerDeviation)
                && string.CompareOrdinal(this._ToleranceExtent, value.ToleranceExtent) == 0
                && this._FormType == value.FormType
                && this._ShowDeviations == value.ShowDeviations
                && this._ShowToleranceExtent == value.ShowToleranceExtent
                
                && this._ShowFrame == value.ShowFrame
                && this._ShowUnderline == value.ShowUnderline
                && this._Brackets == value.Brackets
                && string.CompareOrdinal(this._TextBefore, value.TextBefore) == 0
                && string.CompareOrdinal(this._TextAfter, value.TextAfter) == 0

                && this._Symbol == value.Symbol
                && string.Compare(this._MeasurementUnitId, value.MeasurementUnitId, StringComparison.OrdinalIgnoreCase) == 0
                && this._ShowArc == value.ShowArc
                && this._ShowMeasurementUnit == value.ShowMeasurementUnit;
            
            switch (method)
            {
                case ComparisonMethod.Equals:
                    {
                        return result;
                    }

                case ComparisonMethod.NotEquals:
                    {
                        return !result;
                    }

                default:
                    throw new UnsupportedComparisonMethodException(method);
            }
        }

        /// <summary>
        /// Appends pieces in this order: TextBefore, opening tags, opening bracket, symbol,
        /// converted nominal, tolerance field, deviations, unit designation, closing bracket,
        /// closing tags, TextAfter. Closing tags come in the reverse order of the opening ones
        /// (underline, rect, arc), so the markup nests properly.
        /// </summary>
        private string ToTaggedString(IFormatProvider formatProvider)
        {
            var builder = new StringBuilder();

            var value = this._Value;
            // The unit is looked up once and reused for the nominal and both deviations. When
            // FindUnit returns null, the stored numbers are printed unchanged and no designation
            // is added.
            var unit = UnitsDirectory.Instance.FindUnit(this._MeasurementUnitId);
            if(unit != null)
            {
                value = unit.Convert(value, true);
            }

            builder.Append(this._TextBefore);

            if (this.ShowArc)
            {
                builder.Append("<!arc>");
            }

            if (this.ShowFrame)
            {
                builder.Append("<!rect>");
            }

            if (this.ShowUnderline)
            {
                builder.Append("<!underline>");
            }

            var bracketOpen = string.Empty;
            var bracketClose = string.Empty;
            // None and any unlisted value leave both strings empty, so no bracket characters are
            // written.
            switch (this._Brackets)
            {
                case ComplexValues.Brackets.Round:
                    bracketOpen = "(";
                    bracketClose = ")";
                    break;

                case ComplexValues.Brackets.Square:
                    bracketOpen = "[";
                    bracketClose = "]";
                    break;

                case ComplexValues.Brackets.Angle:
                    bracketOpen = "<";
                    bracketClose = ">";
                    break;

                case ComplexValues.Brackets.Curly:
                    bracketOpen = "{";
                    bracketClose = "}";
                    break;
            }


            builder.Append(bracketOpen);

            // Length and any unlisted symbol add nothing before the number. For example, Diameter
            // with nominal 20, tolerance field H7, deviations off, no texts or flags and an
            // unknown unit id yields ⌀20H7.
            switch (this._Symbol)
            {
                case DimensionSymbol.Diameter:
                    builder.Append('⌀');
                    break;
                case DimensionSymbol.Radius:
                    builder.Append('R');
                    break;
                case DimensionSymbol.Square:
                    builder.Append('□');
                    break;
            }
            
            // The nominal uses the provider's default double formatting, and no precision limit is
            // applied.
            builder.Append(value.ToString(formatProvider));

            // The tolerance field follows the number with no separator. An empty field adds
            // nothing even when ShowToleranceExtent is set.
            if (this._ShowToleranceExtent)
            {
                builder.Append(this._ToleranceExtent);
            }

            var upper = this._UpperDeviation;
            var lower = this._LowerDeviation;

            if(this._ShowDeviations)
            {
                // Deviations are skipped when both stored values are near zero. This test uses the
                // unconverted values, while the parenthesis choice below uses the converted ones.
                if(!upper.AlmostEquals(0d) || !lower.AlmostEquals(0d))
                {
                    if(unit != null)
                    {
                        upper = unit.Convert(upper, true);
                        lower = unit.Convert(lower, true);
                    }

                    // An empty result from FormatTagged adds nothing.
                    var deviations =  DeviationsFormatter.FormatTagged(upper, lower, formatProvider);
                    if (!string.IsNullOrEmpty(deviations))
                    {
                        // With a visible tolerance field the deviations get parentheses. The whole
                        // string is wrapped when both deviations are non-zero; otherwise only the
                        // first tagged element's text is wrapped.
                        if (this._ShowToleranceExtent && !string.IsNullOrEmpty(this._ToleranceExtent))
                        {
                            if (!upper.AlmostEquals(0d) && !lower.AlmostEquals(0d))
                            {
                                builder.Append('(');
                                builder.Append(deviations);
                                builder.Append(')');
                            }
                            else
                            {
                                // Takes the text between the first '>' and the next '<' found from
                                // index 1. For a string shaped like <x>0.1</x>, toInsert is 0.1
                                // and the result is <x>(0.1)</x>. This needs a '<' after the first
                                // character, since Remove throws for an index of -1. Replace wraps
                                // every occurrence of that text.
                                var toInsert = deviations.Remove(deviations.IndexOf('<', 1)).Substring(deviations.IndexOf('>') + 1);
                                deviations = deviations.Replace(toInsert, $"({toInsert})");
                                builder.Append(deviations);
                            }
                        }
                        else
                        {
                            builder.Append(deviations);
                        }
                    }
                }
            }
            
            // The designation follows a non-breaking space (U+00A0) so it stays on the number's
            // line. In this tagged form it sits inside the closing bracket.
            if (unit != null && this._ShowMeasurementUnit)
            {
                builder.Append('\u00A0');
                builder.Append(unit.Designation);
            }

            builder.Append(bracketClose);
            
            
            if (this.ShowUnderline)
            {
                builder.Append("</underline>");
            }

            if (this.ShowFrame)
            {
                builder.Append("</rect>");
            }

            if (this.ShowArc)
            {
                builder.Append("</arc>");
            }

            builder.Append(this._TextAfter);
            return builder.ToString();
        }

        /// <summary>
        /// Follows the same sequence as the tagged builder but without markup, so ShowArc,
        /// ShowFrame and ShowUnderline have no effect here. Deviations are always passed to
        /// FormatSimple, even when both are zero, and are appended only when it returns text. The
        /// unit designation goes after the closing bracket.
        /// </summary>
        private string ToSimpleString(IFormatProvider formatProvider, ComplexValueStringFormat stringFormat)
        {
            var builder = new StringBuilder();

            var value = this._Value;
            var unit = UnitsDirectory.Instance.FindUnit(this._MeasurementUnitId);
            if(unit != null)
            {
                value = unit.Convert(value, true);
            }

            builder.Append(this._TextBefore);

            var bracketOpen = string.Empty;
            var bracketClose = string.Empty;
            switch (this._Brackets)
            {
                case ComplexValues.Brackets.Round:
                    bracketOpen = "(";
                    bracketClose = ")";
                    break;

                case ComplexValues.Brackets.Square:
                    bracketOpen = "[";
                    bracketClose = "]";
                    break;

                case ComplexValues.Brackets.Angle:
                    bracketOpen = "<";
                    bracketClose = ">";
                    break;

                case ComplexValues.Brackets.Curly:
                    bracketOpen = "{";
                    bracketClose = "}";
                    break;
            }

            builder.Append(bracketOpen);

            switch (this._Symbol)
            {
                case DimensionSymbol.Diameter:
                    builder.Append('⌀');
                    break;
                case DimensionSymbol.Radius:
                    builder.Append('R');
                    break;
                case DimensionSymbol.Square:
                    builder.Append('□');
                    break;
            }
            
            builder.Append(value.ToString(formatProvider));

            if (this._ShowToleranceExtent)
            {
                builder.Append(this._ToleranceExtent);
            }

            // True only for a tolerance field that is both shown and non-empty, the same condition
            // the tagged builder checks.
            var hasTolExt = this._ShowToleranceExtent && !string.IsNullOrEmpty(this._ToleranceExtent);
            if(this._ShowDeviations)
            {
                var upper = this._UpperDeviation;
                var lower = this._LowerDeviation;
                if (unit != null)
                {
                    upper = unit.Convert(upper, true);
                    lower = unit.Convert(lower, true);
                }

                var deviations = DeviationsFormatter.FormatSimple(upper, lower, formatProvider);
                if (!string.IsNullOrEmpty(deviations))
                {
                    // Deviations get parentheses when a tolerance field is visible or
                    // SimpleWithBrackets was requested; otherwise they follow the number directly.
                    // For example, nominal 10 with tolerance field h6 shown and deviation text D
                    // gives 10h6(D).
                    builder.Append(hasTolExt || stringFormat == ComplexValueStringFormat.SimpleWithBrackets
                        ? '(' + deviations + ')'
                        : deviations);
                }
            }
            
            builder.Append(bracketClose);
            
            // Because this comes after the bracket pair, round brackets with a known unit give
            // (...) followed by a non-breaking space and the designation.
            if (unit != null && this._ShowMeasurementUnit)
            {
                builder.Append('\u00A0');
                builder.Append(unit.Designation);
            }

            builder.Append(this._TextAfter);
            return builder.ToString();
        }
    }
}
