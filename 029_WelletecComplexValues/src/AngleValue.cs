/*
 * Holds an angle with upper and lower deviations plus display options (form, frame, underline,
 * brackets, surrounding text), and converts it to and from three outside forms: a versioned binary
 * record, a JSON data object and display text. FromByteArray and ToByteArray share one fixed field
 * order behind a leading version byte of 2. The DTO constructor and ToDto map the same eleven
 * fields one to one. ToString picks tagged or simple text through EnsureFormat. Both text builders
 * follow one sequence: leading text, optional markup, brackets, the number in the chosen display
 * form, deviations, closing parts, then trailing text.
 */
using System;
using System.Buffers;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Text.Json;
using Welletec.Data;
using Welletec.Extensions;
using Welletec.ComplexValues.DataModels;

namespace Welletec.ComplexValues
{
	/// <summary>
	/// Представляет комплекснознаечение угла.
	/// </summary>
	[DisplayName(typeof(Resources), nameof(AngleValue), "Угол")]
	public sealed class AngleValue : ComplexValue, ICloneable, IEquatable<AngleValue>
	{
		#region Поля

		/// <summary>
		/// Угл.
		/// </summary>
		private Double _Value;

		/// <summary>
		/// Верхнее отклонение.
		/// </summary>
		private Double _UpperDeviation;
		/// <summary>
		/// Нижнее отклонение.
		/// </summary>
		private Double _LowerDeviation;

		/// <summary>
		/// Форма отображения.
		/// </summary>
		private AngleDisplayForm _DisplayForm;

		/// <summary>
		/// Отображать отклонения.
		/// </summary>
		private Boolean _ShowDeviations = true;

		/// <summary>
		/// Отображать величину отклонения.
		/// </summary>
		private Boolean _ShowToleranceExtent;

		/// <summary>
		/// Отображать рамку.
		/// </summary>
		private Boolean _ShowFrame;

		/// <summary>
		/// Отображать подчеркивание.
		/// </summary>
		private Boolean _ShowUnderline;

		/// <summary>
		/// Вид скобок.
		/// </summary>
		private Brackets _Brackets;

		/// <summary>
		/// Текст перед значением.
		/// </summary>
		private String _TextBefore = String.Empty;

		/// <summary>
		/// Текст после значения.
		/// </summary>
		private String _TextAfter = String.Empty;

		#endregion

		#region Конструкторы

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public AngleValue()
		{
		}

		/// <summary>
		/// Инициализирует экземпляр класса реальными данными.
		/// </summary>
		/// <param name="data">Реальные данные.</param>
		public AngleValue(AngleValueDto data)
		{
			_Value = data.Value;
			_UpperDeviation = data.UpperDeviation;
			_LowerDeviation = data.LowerDeviation;
			_DisplayForm = data.DisplayForm;
			_ShowDeviations = data.ShowDeviations;
			_ShowToleranceExtent = data.ShowToleranceExtent;
			_ShowFrame = data.ShowFrame;
			_ShowUnderline = data.ShowUnderline;
			_Brackets = data.Brackets;
			// Null texts from the data object become empty strings, the same rule the TextBefore
			// and TextAfter setters keep, so both fields stay non-null.
			_TextBefore = data.TextBefore ?? String.Empty;
			_TextAfter = data.TextAfter ?? String.Empty;
		}

		#endregion

		#region Методы

		/// <inheritdoc/>
		public static AngleValue FromByteArray(Byte[] data)
		{
			var angleValue = new AngleValue();
			// A null array makes the MemoryStream constructor throw before the try block is
			// entered, so that case is not wrapped as a format error.
			using (var stream = new MemoryStream(data))
			using (var reader = new BinaryReader(stream, Encoding.UTF8))
			{
				// Every failure inside this block is rethrown as UnsupportedFormatException with
				// the original as the inner exception, including the version mismatch below and an
				// end-of-stream read on truncated data.
				try
				{
					var version = reader.ReadByte();
					// Only layout version 2 is read; any other first byte is rejected.
					if (version != 2u)
					{
						throw new UnsupportedVersionException();
					}
					// Fields are read in exactly the order ToByteArray writes them: three 8-byte
					// doubles, a form byte, four one-byte booleans, a brackets byte and two
					// length-prefixed UTF-8 strings. Changing either side alone makes every stored
					// record unreadable.
					angleValue._Value = reader.ReadDouble();
					angleValue._UpperDeviation = reader.ReadDouble();
					angleValue._LowerDeviation = reader.ReadDouble();
					// The enum casts take any byte without a range check, so an unknown form or
					// brackets code passes through and later matches no case in the text builders.
					angleValue._DisplayForm = (AngleDisplayForm)reader.ReadByte();
					angleValue._ShowDeviations = reader.ReadBoolean();
					angleValue._ShowToleranceExtent = reader.ReadBoolean();
					angleValue._ShowFrame = reader.ReadBoolean();
					angleValue._ShowUnderline = reader.ReadBoolean();
					angleValue._Brackets = (Brackets)reader.ReadByte();
					angleValue._TextBefore = reader.ReadString();
					angleValue._TextAfter = reader.ReadString();
				}
				catch (Exception e)
				{
					throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported, e);
				}
				// Bytes after the second string are never read, so trailing data is ignored.
				return angleValue;
			}
		}

		/// <inheritdoc/>
		public static AngleValue FromJson(String data)
		{
			// Deserialize returns null for the JSON literal null, which becomes a format error
			// here; malformed JSON throws JsonException from the serializer and is not wrapped.
			var aDto = JsonSerializer.Deserialize<AngleValueDto>(data);
			if (aDto == null)
			{
				throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
			}
			return new AngleValue(aDto);
		}

		#endregion

		#region Реализации

		/// <inheritdoc/>
		public Double Value
		{
			get => _Value;
			set => _Value = value;
		}

		/// <inheritdoc/>
		public Double UpperDeviation
		{
			get => _UpperDeviation;
			set => _UpperDeviation = value;
		}

		/// <inheritdoc/>
		public Double LowerDeviation
		{
			get => _LowerDeviation;
			set => _LowerDeviation = value;
		}

		/// <inheritdoc/>
		public AngleDisplayForm DisplayForm
		{
			get => _DisplayForm;
			set => _DisplayForm = value;
		}

		/// <inheritdoc/>
		public Boolean ShowDeviations
		{
			get => _ShowDeviations;
			set => _ShowDeviations = value;
		}

		/// <inheritdoc/>
		public Boolean ShowToleranceExtent
		{
			get => _ShowToleranceExtent;
			set => _ShowToleranceExtent = value;
		}

		/// <inheritdoc/>
		public Boolean ShowFrame
		{
			get => _ShowFrame;
			set => _ShowFrame = value;
		}

		/// <inheritdoc/>
		public Boolean ShowUnderline
		{
			get => _ShowUnderline;
			set => _ShowUnderline = value;
		}

		/// <inheritdoc/>
		public Brackets Brackets
		{
			get => _Brackets;
			set => _Brackets = value;
		}

		/// <inheritdoc/>
		public String TextBefore
		{
			get => _TextBefore;
			// Null is stored as an empty string so the field never holds null.
			set => _TextBefore = value ?? String.Empty;
		}

		/// <inheritdoc/>
		public String TextAfter
		{
			get => _TextAfter;
			set => _TextAfter = value ?? String.Empty;
		}

		/// <inheritdoc/>
		public override void Clear()
		{
			// Resets every field. ShowDeviations goes back to true, matching its field
			// initializer, and the form is set to DegreesMinutesSeconds explicitly.
			_Value = 0;
			_UpperDeviation = 0;
			_LowerDeviation = 0;
			_DisplayForm = AngleDisplayForm.DegreesMinutesSeconds;
			_ShowDeviations = true;
			_ShowToleranceExtent = false;
			_ShowFrame = false;
			_ShowUnderline = false;
			_Brackets = Brackets.None;
			_TextBefore = String.Empty;
			_TextAfter = String.Empty;
		}

		/// <inheritdoc/>
		public AngleValue Clone()
		{
			// Field-by-field copy. The two strings are shared references, but strings are
			// immutable, so neither copy can change the other's text.
			return new AngleValue
			{
				_Value = _Value,
				_UpperDeviation = _UpperDeviation,
				_LowerDeviation = _LowerDeviation,
				_DisplayForm = _DisplayForm,
				_ShowDeviations = _ShowDeviations,
				_ShowToleranceExtent = _ShowToleranceExtent,
				_ShowFrame = _ShowFrame,
				_ShowUnderline = _ShowUnderline,
				_Brackets = _Brackets,
				_TextBefore = _TextBefore,
				_TextAfter = _TextAfter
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
			// A null argument gives false for every method, NotEquals included.
			if (value == null)
			{
				return false;
			}
			// A boxed Double is compared with the angle alone, ignoring deviations and display
			// options. Other numeric types, such as a boxed Int32, fail this test and end in
			// false.
			if (value is Double)
			{
				var d = (Double)value;
				return Compare(d, method);
			}
			// Another AngleValue is compared on all fields, which permits only Equals and
			// NotEquals.
			var aVal = value as AngleValue;
			if (aVal != null)
			{
				return Compare(aVal, method);
			}
			return false;
		}

		/// <inheritdoc/>
		public void CopyTo(AngleValue dest)
		{
			// Overwrites every field of dest with this instance's values; dest must be non-null,
			// since its fields are written directly.
			dest._Value = _Value;
			dest._UpperDeviation = _UpperDeviation;
			dest._LowerDeviation = _LowerDeviation;
			dest._DisplayForm = _DisplayForm;
			dest._ShowDeviations = _ShowDeviations;
			dest._ShowToleranceExtent = _ShowToleranceExtent;
			dest._ShowFrame = _ShowFrame;
			dest._ShowUnderline = _ShowUnderline;
			dest._Brackets = _Brackets;
			dest._TextBefore = _TextBefore;
			dest._TextAfter = _TextAfter;
		}
		/// <inheritdoc/>
		public override Byte[] ToByteArray()
		{
			using (var stream = new MemoryStream())
			using (var writer = new BinaryWriter(stream, Encoding.UTF8))
			{
				// The version byte goes first, and FromByteArray rejects any other value. With
				// both texts empty the record is 33 bytes: 1 + 3×8 + 1 + 4 + 1 for the fixed
				// fields, plus two one-byte zero length prefixes.
				writer.Write((Byte)2);
				writer.Write(_Value);
				writer.Write(_UpperDeviation);
				writer.Write(_LowerDeviation);
				// Enums are narrowed to one byte each, matching the ReadByte calls on the reading
				// side.
				writer.Write((Byte)_DisplayForm);
				writer.Write(_ShowDeviations);
				writer.Write(_ShowToleranceExtent);
				writer.Write(_ShowFrame);
				writer.Write(_ShowUnderline);
				writer.Write((Byte)_Brackets);
				// BinaryWriter writes each string as a 7-bit encoded length followed by its UTF-8
				// bytes, which is the layout BinaryReader.ReadString expects.
				writer.Write(_TextBefore);
				writer.Write(_TextAfter);
				// Flushing before ToArray ensures every written byte is in the stream.
				writer.Flush();
				return stream.ToArray();
			}
		}

		/// <inheritdoc/>
		public override String ToString()
		{
			// An empty format makes EnsureFormat choose Tagged, so the default text carries markup
			// tags.
			return ToString(String.Empty, Globals.DefaultToStringCulture);
		}
		/// <inheritdoc/>
		public override String ToString(String format, IFormatProvider formatProvider)
		{
			// A format containing S1 gives simple text with bracketed deviations, and any other
			// format containing S gives plain simple text. Null, empty or any other format gives
			// the tagged form.
			var stringFormat = EnsureFormat(format);
			if (stringFormat == ComplexValueStringFormat.Tagged)
			{
				return ToTaggedString(formatProvider);
			}
			return ToSimpleString(formatProvider, stringFormat);
		}

		/// <summary>
		/// Возвращает реальные данные значения.
		/// </summary>
		/// <returns>Реальные данные значения.</returns>
		public AngleValueDto ToDto()
		{
			// Copies the eleven fields as they are. The result can be passed back to the DTO
			// constructor, or serialized for FromJson.
			return new AngleValueDto
			{
				Value = _Value,
				UpperDeviation = _UpperDeviation,
				LowerDeviation = _LowerDeviation,
				DisplayForm = _DisplayForm,
				ShowDeviations = _ShowDeviations,
				ShowToleranceExtent = _ShowToleranceExtent,
				ShowFrame = _ShowFrame,
				ShowUnderline = _ShowUnderline,
				Brackets = _Brackets,
				TextBefore = _TextBefore,
				TextAfter = _TextAfter
			};
		}
		///<inheritdoc/>
		public Boolean Equals(AngleValue other)
		{
			// This call binds to the private AngleValue overload, so null gives false and all
			// fields take part.
			return Compare(other, ComparisonMethod.Equals);
		}

		/// <summary>
		/// Compares only the stored angle with a plain number. Equals and NotEquals use
		/// AlmostEquals, while the ordering cases use exact operators, so a number that
		/// AlmostEquals reports as equal can still test Less or Greater. Any other method throws
		/// UnsupportedComparisonMethodException.
		/// </summary>
		private Boolean Compare(Double value, ComparisonMethod method)
		{
			Boolean result;
			switch (method)
			{
				case ComparisonMethod.Equals:
					result = _Value.AlmostEquals(value);
					break;
				case ComparisonMethod.NotEquals:
					result = !_Value.AlmostEquals(value);
					break;
				case ComparisonMethod.Less:
					result = _Value < value;
					break;
				case ComparisonMethod.LessOrEquals:
					result = _Value <= value;
					break;
				case ComparisonMethod.Greater:
					result = _Value > value;
					break;
				case ComparisonMethod.GreaterOrEquals:
					result = _Value >= value;
					break;
				default:
					throw new UnsupportedComparisonMethodException(method);
			}
			return result;
		}
		/// <summary>
		/// Structural comparison: the three doubles use AlmostEquals, the enums and flags must
		/// match exactly, and both texts are compared ordinally, so differences in case count. Only
		/// Equals and NotEquals are accepted; ordering methods throw here even though the Double
		/// overload supports them.
		/// </summary>
		private Boolean Compare(AngleValue value, ComparisonMethod method)
		{
			if (value == null)
			{
				return false;
			}
			var result = _Value.AlmostEquals(value.Value)
						 && _UpperDeviation.AlmostEquals(value.UpperDeviation)
						 && _LowerDeviation.AlmostEquals(value.LowerDeviation)
						 && _DisplayForm == value.DisplayForm
						 && _ShowDeviations == value.ShowDeviations
						 && _ShowToleranceExtent == value.ShowToleranceExtent
						 && _ShowFrame == value.ShowFrame
						 && _ShowUnderline == value.ShowUnderline
						 && _Brackets == value.Brackets
						 && String.CompareOrdinal(_TextBefore, value.TextBefore) == 0
						 && String.CompareOrdinal(_TextAfter, value.TextAfter) == 0;
			Boolean ret;
			switch (method)
			{
				case ComparisonMethod.Equals:
					ret = result;
					break;
				case ComparisonMethod.NotEquals:
					ret = !result;
					break;
				default:
					throw new UnsupportedComparisonMethodException(method);
			}
			return ret;
		}
		/// <summary>
		/// Builds display text with markup tags. Opening parts go in the order text before, frame,
		/// underline, opening bracket, and the closing tags come in reverse, so the frame encloses
		/// the underline and both enclose the brackets and the value.
		/// </summary>
		private String ToTaggedString(IFormatProvider formatProvider)
		{
			if (formatProvider == null)
			{
				formatProvider = Globals.DefaultToStringCulture;
			}
			StringBuilder builder = new StringBuilder();
			builder.Append(_TextBefore);
			if (ShowFrame)
			{
				builder.Append("<!rect>");
			}
			if (ShowUnderline)
			{
				builder.Append("<!underline>");
			}
			var open = String.Empty;
			var close = String.Empty;
			// A brackets value outside the four known kinds matches no case and leaves both
			// strings empty, the same as None.
			switch (_Brackets)
			{
				case Brackets.None:
					break;
				case Brackets.Round:
					open = "(";
					close = ")";
					break;
				case Brackets.Square:
					open = "[";
					close = "]";
					break;
				case Brackets.Angle:
					open = "<";
					close = ">";
					break;
				case Brackets.Curly:
					open = "{";
					close = "}";
					break;
			}
			builder.Append(open);
			// The value and each deviation become separate Angle instances, so each can be rounded
			// and formatted on its own.
			var angle = new Angle(_Value);
			var upperAngle = new Angle(_UpperDeviation);
			var lowerAngle = new Angle(_LowerDeviation);
			switch (_DisplayForm)
			{
				case AngleDisplayForm.DegreesMinutesSeconds:
					// ToRound runs before formatting and before the sign and emptiness tests
					// below, so those tests see the rounded angles.
					angle = angle.ToRound();
					upperAngle = upperAngle.ToRound();
					lowerAngle = lowerAngle.ToRound();
					builder.Append(angle.ToString("Z", formatProvider));
					if (_ShowDeviations)
					{
						// Deviations are written only when at least one rounded deviation is
						// non-empty; otherwise nothing follows the value.
						if (!upperAngle.IsEmpty || !lowerAngle.IsEmpty)
						{
							// Equal magnitudes, checked on the unrounded doubles, choose a compact
							// form. If both rounded deviations are positive, or both negative,
							// both tags are written. Otherwise a single ± is written with one
							// deviation's text.
							if (Math.Abs(_UpperDeviation).AlmostEquals(Math.Abs(_LowerDeviation)))
							{
								if (upperAngle.IsPositive && lowerAngle.IsPositive)
								{
									builder.Append($"<!upper>+{upperAngle.ToString("z", formatProvider)}</upper><!lower>+{lowerAngle.ToString("z", formatProvider)}</lower>");
								}
								else if (upperAngle.IsNegative && lowerAngle.IsNegative)
								{
									builder.Append($"<!upper>{upperAngle.ToString("z", formatProvider)}</upper><!lower>{lowerAngle.ToString("z", formatProvider)}</lower>");
								}
								else
								{
									builder.Append('±');
									// When the rounded upper deviation is not positive, the lower
									// deviation's text follows the ± instead.
									if (upperAngle.IsPositive)
									{
										builder.Append(upperAngle.ToString("z", formatProvider));
									}
									else
									{
										builder.Append(lowerAngle.ToString("z", formatProvider));
									}
								}
							}
							else
							{
								// Unequal magnitudes: each non-empty deviation gets its own tag,
								// and only positive ones receive an added plus sign.
								if (!upperAngle.IsEmpty)
								{
									if (upperAngle.IsPositive)
									{
										builder.Append($"<!upper>+{upperAngle.ToString("z", formatProvider)}</upper>");
									}
									else
									{
										builder.Append($"<!upper>{upperAngle.ToString("z", formatProvider)}</upper>");
									}
								}
								if (!lowerAngle.IsEmpty)
								{
									if (lowerAngle.IsPositive)
									{
										builder.Append($"<!lower>+{lowerAngle.ToString("z", formatProvider)}</lower>");
									}
									else
									{
										builder.Append($"<!lower>{lowerAngle.ToString("z", formatProvider)}</lower>");
									}
								}
							}
						}
					}
					break;
				case AngleDisplayForm.Degrees:
					// Decimal degrees use the Angle V4 format. The deviations are rounded to four
					// places before DeviationsFormatter builds their tagged text.
					builder.Append(angle.ToString("V4", formatProvider));
					if (_ShowDeviations)
					{
						String dev = DeviationsFormatter.FormatTagged(Math.Round(upperAngle.Value, 4), Math.Round(lowerAngle.Value, 4), formatProvider);
						if (!String.IsNullOrEmpty(dev))
						{
							// Tagged deviation text gets a degree sign inside each closing tag,
							// turning </upper> into °</upper>. Any other non-empty result gets one
							// degree sign appended at the end.
							if (dev.Contains("upper") || dev.Contains("lower"))
							{
								dev = dev.Replace("</upper>", "°</upper>");
								dev = dev.Replace("</lower>", "°</lower>");
							}
							else
							{
								dev += '°';
							}
							builder.Append(dev);
						}
					}
					break;
				case AngleDisplayForm.Radians:
					builder.Append(angle.ToString("r7", formatProvider));
					if (_ShowDeviations)
					{
						// Radian deviations are rounded to seven places and appended without an
						// emptiness check; StringBuilder.Append adds nothing for a null or empty
						// string.
						String dev = DeviationsFormatter.FormatTagged(Math.Round(upperAngle.Radians, 7), Math.Round(lowerAngle.Radians, 7), formatProvider);
						builder.Append(dev);
					}
					// A non-breaking space separates the number from the radians designation. The
					// unit comes after the deviations, not directly after the value.
					builder.Append('\u00a0');
					builder.Append(Welletec.Resources.RadiansDesignation);
					break;
			}
			builder.Append(close);
			if (ShowUnderline)
			{
				builder.Append("</underline>");
			}
			if (ShowFrame)
			{
				builder.Append("</rect>");
			}
			builder.Append(_TextAfter);
			return builder.ToString();
		}

		/// <summary>
		/// Produces the same sequence as ToTaggedString but without markup: frame and underline are
		/// not shown, and deviations appear inline. In SimpleWithBrackets mode each non-empty
		/// deviation text is wrapped in parentheses.
		/// </summary>
		private String ToSimpleString(IFormatProvider formatProvider, ComplexValueStringFormat stringFormat)
		{
			var withBrackets = stringFormat == ComplexValueStringFormat.SimpleWithBrackets;
			if (formatProvider == null)
			{
				formatProvider = Globals.DefaultToStringCulture;
			}
			StringBuilder builder = new StringBuilder();
			builder.Append(_TextBefore);
			var open = String.Empty;
			var close = String.Empty;
			switch (_Brackets)
			{
				case Brackets.None:
					break;
				case Brackets.Round:
					open = "(";
					close = ")";
					break;
				case Brackets.Square:
					open = "[";
					close = "]";
					break;
				case Brackets.Angle:
					open = "<";
					close = ">";
					break;
				case Brackets.Curly:
					open = "{";
					close = "}";
					break;
			}
			builder.Append(open);
			var angle = new Angle(_Value);
			var upperAngle = new Angle(_UpperDeviation);
			var lowerAngle = new Angle(_LowerDeviation);
			switch (_DisplayForm)
			{
				case AngleDisplayForm.DegreesMinutesSeconds:
					angle = angle.ToRound();
					upperAngle = upperAngle.ToRound();
					lowerAngle = lowerAngle.ToRound();
					builder.Append(angle.ToString("Z", formatProvider));
					if (_ShowDeviations)
					{
						if (!upperAngle.IsEmpty || !lowerAngle.IsEmpty)
						{
							// Deviation text is collected separately so it can be wrapped in
							// parentheses as a whole.
							var deviationBuilder = new StringBuilder();
							if (Math.Abs(_UpperDeviation).AlmostEquals(Math.Abs(_LowerDeviation)))
							{
								if (upperAngle.IsPositive && lowerAngle.IsPositive)
								{
									// Equal-magnitude deviations of the same sign are joined with
									// a semicolon, upper first.
									deviationBuilder.Append($"+{upperAngle.ToString("z", formatProvider)};+{lowerAngle.ToString("z", formatProvider)}");
								}
								else if (upperAngle.IsNegative && lowerAngle.IsNegative)
								{
									deviationBuilder.Append($"{upperAngle.ToString("z", formatProvider)};{lowerAngle.ToString("z", formatProvider)}");
								}
								else
								{
									deviationBuilder.Append('±');
									if (upperAngle.IsPositive)
									{
										deviationBuilder.Append(upperAngle.ToString("z", formatProvider));
									}
									else
									{
										deviationBuilder.Append(lowerAngle.ToString("z", formatProvider));
									}
								}
							}
							else
							{
								if (!upperAngle.IsEmpty)
								{
									if (upperAngle.IsPositive)
									{
										deviationBuilder.Append('+');
									}
									deviationBuilder.Append(upperAngle.ToString("z", formatProvider));
								}
								if (!lowerAngle.IsEmpty)
								{
									// The semicolon is written only when an upper part precedes
									// the lower one, so a lone lower deviation starts the text.
									if (!upperAngle.IsEmpty)
									{
										deviationBuilder.Append(';');
									}
									if (lowerAngle.IsPositive)
									{
										deviationBuilder.Append('+');
									}
									deviationBuilder.Append(lowerAngle.ToString("z", formatProvider));
								}
							}
							// Example: upper +0.5 and lower −0.25 have unequal magnitudes. The
							// text is a plus, the upper's z-format text, a semicolon, then the
							// lower's text, all inside parentheses in SimpleWithBrackets mode.
							builder.Append(withBrackets ? $"({deviationBuilder})" : deviationBuilder);
						}
					}
					break;
				case AngleDisplayForm.Degrees:
					builder.Append(angle.ToString("V4", formatProvider));
					if (_ShowDeviations)
					{
						String dev = DeviationsFormatter.FormatSimple(Math.Round(upperAngle.Value, 4), Math.Round(lowerAngle.Value, 4), formatProvider);
						if (!String.IsNullOrEmpty(dev))
						{
							// A degree sign goes before every semicolon and once more at the end,
							// so +0.5;-0.25 becomes +0.5°;-0.25°.
							if (dev.Contains(";"))
							{
								dev = dev.Replace(";", "°;");
							}
							dev += '°';
							builder.Append(withBrackets ? "(" + dev + ")" : dev);
						}
					}
					break;
				case AngleDisplayForm.Radians:
					builder.Append(angle.ToString("r7", formatProvider));
					if (_ShowDeviations)
					{
						String dev = DeviationsFormatter.FormatSimple(Math.Round(upperAngle.Radians, 7), Math.Round(lowerAngle.Radians, 7), formatProvider);
						// Unlike the tagged form, empty radian deviations are skipped here, so no
						// empty parentheses appear.
						if (!String.IsNullOrEmpty(dev))
						{
							builder.Append(withBrackets ? "(" + dev + ")" : dev);
						}
					}
					builder.Append('\u00a0');
					builder.Append(Welletec.Resources.RadiansDesignation);
					break;
			}
			builder.Append(close);
			builder.Append(_TextAfter);
			return builder.ToString();
		}
		#endregion
	}
}
