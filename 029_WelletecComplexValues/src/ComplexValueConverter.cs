/*
 * Maps each ComplexValue subclass to its ComplexValueType tag and its DTO, decides whether a value
 * can become another kind, and builds the converted value as a new object. The public entry points
 * come in pairs: one pair takes a ComplexValueType and the other takes a generic type argument.
 * Each entry point turns away null, unwraps a VariantValue into its inner value by recursion, and
 * handles the same-kind case before dispatching to one private To...Value builder per target kind.
 * The Can... checks use the same culture order as the parsing helpers at the bottom, invariant
 * culture first and then the current UI culture, so a non-empty string that passes a check parses
 * the same way during conversion. Numeric targets read a single field from the source, and
 * roughness picks Ra or Rz according to UseRa.
 */
using Welletec.ComplexValues.DataModels;
using System;
using System.Globalization;

namespace Welletec.ComplexValues
{
	/// <summary>
	/// Converter for <see cref="ComplexValue"/>.
	/// </summary>
	public static class ComplexValueConverter
	{
		/// <summary>
		/// Returns <see cref="ComplexValueType"/> for given <paramref name="value"/>.
		/// </summary>
		/// <param name="value"><see cref="ComplexValue"/> instance.</param>
		/// <returns><see cref="ComplexValueType"/> value for given value.</returns>
		public static ComplexValueType ToComplexValueType(ComplexValue value)
		{
			// Null matches none of the type arms but does match the discard, so a null value
			// throws UnknownComplexValueTypeException, as does any subclass not listed. CanConvert
			// and CanConvertTo test for null before calling here.
			return value switch
			{
				UnknownValue _ => ComplexValueType.Unknown,
				StringValue _ => ComplexValueType.String,
				IntegerValue _ => ComplexValueType.Integer,
				DoubleValue _ => ComplexValueType.Double,
				DateTimeValue _ => ComplexValueType.DateTime,
				TextValue _ => ComplexValueType.Text,
				ImageValue _ => ComplexValueType.Image,
				ReferenceValue _ => ComplexValueType.Reference,
				BooleanValue _ => ComplexValueType.Boolean,
				BinaryValue _ => ComplexValueType.Binary,
				MeasurandValue _ => ComplexValueType.Measurand,
				DimensionValue _ => ComplexValueType.Dimension,
				AngleValue _ => ComplexValueType.Angle,
				RoughnessValue _ => ComplexValueType.Roughness,
				ThreadValue _ => ComplexValueType.Thread,
				GeometricalToleranceValue _ => ComplexValueType.GeometricalTolerance,
				SurfaceGeometricalToleranceValue _ => ComplexValueType.SurfaceGeometricalTolerance,
				MarkerValue _ => ComplexValueType.Marker,
				IdentifiersSetValue _ => ComplexValueType.IdentifiersSet,
				VariantValue _ => ComplexValueType.Variant,
				_ => throw new UnknownComplexValueTypeException(),
			};
		}

		/// <summary>
		/// Returns data transfer object for given <paramref name="value"/>.
		/// </summary>
		public static ComplexValueDto ToDto(ComplexValue value)
		{
			// Each arm binds e with its concrete class, so the call goes to that class's own
			// ToDto. ToVariantValue relies on this switch together with ToComplexValueType to
			// build a variant payload, so a subclass added to one switch must also be added to the
			// other.
			return value switch
			{
				UnknownValue e => e.ToDto(),
				StringValue e => e.ToDto(),
				IntegerValue e => e.ToDto(),
				DoubleValue e => e.ToDto(),
				DateTimeValue e => e.ToDto(),
				TextValue e => e.ToDto(),
				ImageValue e => e.ToDto(),
				ReferenceValue e => e.ToDto(),
				BooleanValue e => e.ToDto(),
				BinaryValue e => e.ToDto(),
				MeasurandValue e => e.ToDto(),
				DimensionValue e => e.ToDto(),
				AngleValue e => e.ToDto(),
				RoughnessValue e => e.ToDto(),
				ThreadValue e => e.ToDto(),
				GeometricalToleranceValue e => e.ToDto(),
				SurfaceGeometricalToleranceValue e => e.ToDto(),
				MarkerValue e => e.ToDto(),
				IdentifiersSetValue e => e.ToDto(),
				VariantValue e => e.ToDto(),
				_ => throw new UnknownComplexValueTypeException(),
			};
		}


		/// <summary>
		/// Checks whether <paramref name="fromValue"/> can be converted to <paramref name="toType"/>.
		/// </summary>
		/// <param name="fromValue"><see cref="ComplexValue"/> instance.</param>
		/// <param name="toType">Complex value type for which given <paramref name="fromValue"/> is to be checked for convertibility.</param>
		/// <returns>True if <paramref name="fromValue"/> is convertible to <paramref name="toType"/>, false otherwise.</returns>
		/// <remarks>Method returns false, if <paramref name="fromValue"/> is null.</remarks>
		public static bool CanConvert(ComplexValue fromValue, ComplexValueType toType)
		{
			if (fromValue == null)
			{
				return false;
			}

			// The tag drives the later checks, but a variant source is recognised below by its
			// runtime class, not by this tag.
			var fromType = ToComplexValueType(fromValue);

			// Identical kinds always count as convertible, including kinds that IsSupported
			// rejects, so Binary to Binary or Unknown to Unknown returns true.
			if (fromType == toType)
			{
				return true;
			}

			// Any value can be wrapped in a variant. A variant source asked for Variant has
			// already been accepted by the equal-kind test above.
			if (toType == ComplexValueType.Variant)
			{
				return true;
			}

			// Convert inner variant value to its type
			if (fromValue is VariantValue variant)
			{
				// The inner value is checked against the same target, recursing through nested
				// variants. A null inner value stops at the null test and yields false. Example: a
				// variant holding StringValue "12" asked for Integer recurses with the string and
				// succeeds through CanConvertToInteger.
				return CanConvert(variant.Value, toType);
			}

			// Equal kinds have already returned, so any source that reaches this test is not
			// DateTime and gets false. The test comes before IsSupported, so its answer does not
			// depend on that list.
			if (toType == ComplexValueType.DateTime)
			{
				return fromType == ComplexValueType.DateTime;
			}

			// Unknown, Binary, Thread and IdentifiersSet sources stop here for every remaining
			// target. Image, Reference, Marker and the other kinds continue.
			if (!IsSupported(fromType))
			{
				return false;
			}

			// String and Text accept every supported source, because ToStringValue and ToTextValue
			// only call ToString on it.
			switch (toType)
			{
				case ComplexValueType.String:
				case ComplexValueType.Text:
					return true;
				// In ToBooleanValue, a StringValue "0" is not a bool literal and is non-empty, so
				// it converts to true. Numeric sources compare their value with 0.
				case ComplexValueType.Boolean:   // Can convert any supported type except image and reference (strings and doubles are compared with 0).
					return fromType != ComplexValueType.Image && fromType != ComplexValueType.Reference;
			}

			// Integer and Marker share CanConvertToInteger. It requires strings to parse as an int
			// and double-backed values to lie in int range, checked before System.Convert.ToInt32
			// runs.
			if (toType == ComplexValueType.Integer || toType == ComplexValueType.Marker)
			{
				return CanConvertToInteger(fromValue);
			}

			// Only double-backed targets can get true here. Image, Reference, Binary, Thread,
			// Unknown and IdentifiersSet as targets fail at IsTypeNominalDouble. Example: Integer
			// 5 to Dimension passes both tests and returns true, while Image to Dimension fails in
			// CanConvertToDouble.
			return IsTypeNominalDouble(toType) && CanConvertToDouble(fromValue);
		}

		/// <summary>
		/// Checks whether <paramref name="fromValue"/> can be converted to complex value of type <typeparamref name="T"/>.
		/// </summary>
		/// <typeparam name="T">Complex value type for which given <paramref name="fromValue"/> is to be checked for convertibility.</typeparam>
		/// <param name="fromValue"><see cref="ComplexValue"/> instance.</param>
		/// <returns>True if <paramref name="fromValue"/> is convertible to complex value of type <typeparamref name="T"/>, false otherwise.</returns>
		/// <remarks>Use after <see cref="ComplexValue.IsValid"/> is checked. Method returns false, if <paramref name="fromValue"/> is null.</remarks>
		public static bool CanConvertTo<T>(ComplexValue fromValue) where T : ComplexValue
		{
			if (fromValue == null)
			{
				return false;
			}

			// The tag feeds the DateTime, IsSupported and Boolean tests below, while the target is
			// compared by class.
			var fromType = ToComplexValueType(fromValue);

			// This compares exact runtime classes, where CanConvert compares ComplexValueType
			// tags.
			if (fromValue.GetType() == typeof(T))
			{
				return true;
			}

			if (typeof(T) == typeof(VariantValue))
			{
				return true;
			}

			// Convert inner variant value to its type
			if (fromValue is VariantValue variant)
			{
				// Same recursion as in CanConvert. A null inner value returns false through the
				// null test.
				return CanConvertTo<T>(variant.Value);
			}

			// Equal classes have already returned true, so any source that reaches this point gets
			// false.
			if (typeof(T) == typeof(DateTimeValue))
			{
				return fromType == ComplexValueType.DateTime;
			}

			if (!IsSupported(fromType))
			{
				return false;
			}

			if (typeof(T) == typeof(StringValue) || typeof(T) == typeof(TextValue))
			{
				return true;
			}

			if (typeof(T) == typeof(BooleanValue))
			{
				// Boolean gets the same rule as in CanConvert: every supported kind except Image
				// and Reference.
				return fromType != ComplexValueType.Image && fromType != ComplexValueType.Reference; // Can convert any supported type except image and reference (strings and doubles are compared with 0).
			}

			if (typeof(T) == typeof(IntegerValue) || typeof(T) == typeof(MarkerValue))
			{
				return CanConvertToInteger(fromValue);
			}

			// These are the same double-backed targets as in IsTypeNominalDouble, named by class.
			// An Image, Reference or other unlisted T makes the left side false, so
			// CanConvertToDouble is never evaluated.
			return (typeof(T) == typeof(DoubleValue) || typeof(T) == typeof(DimensionValue) ||
				typeof(T) == typeof(AngleValue) || typeof(T) == typeof(MeasurandValue) ||
				typeof(T) == typeof(GeometricalToleranceValue) || typeof(T) == typeof(SurfaceGeometricalToleranceValue) ||
				typeof(T) == typeof(DateTimeValue) || typeof(T) == typeof(RoughnessValue) ||
				typeof(T) == typeof(VariantValue)) && CanConvertToDouble(fromValue);
		}

		/// <summary>
		/// Converts value from <paramref name="fromValue"/> to <paramref name="toType"/>.
		/// </summary>
		/// <param name="fromValue"><see cref="ComplexValue"/> instance.</param>
		/// <param name="toType"><see cref="ComplexValueType"/> for which <paramref name="fromValue"/> is to be converted.</param>
		/// <returns><see cref="ComplexValue"/> instance, converted from <paramref name="fromValue"/> to <paramref name="toType"/>.</returns>
		/// <exception cref="InvalidOperationException">Conversion is not possible.</exception>
		public static ComplexValue Convert(ComplexValue fromValue, ComplexValueType toType)
		{
			// Unlike the Can... checks, which return false for null, this treats null as an error.
			if (fromValue == null)
			{
				throw new ArgumentNullException(nameof(fromValue));
			}

			// Convert inner variant value to its type
			if (fromValue is VariantValue variant)
			{
				// Unwrapping comes before the same-kind test. A variant asked for Variant
				// therefore unwraps its inner value, which ToVariantValue then wraps again into a
				// new variant. A null inner value throws ArgumentNullException from the recursive
				// call.
				return Convert(variant.Value, toType);
			}

			// A same-kind source goes to ComplexValueFactory.CreateCopy instead of being returned
			// as fromValue.
			if (ToComplexValueType(fromValue) == toType)
			{
				return ComplexValueFactory.CreateCopy(fromValue);
			}

			// Targets without an arm, such as Image, Reference, Binary, Thread, Unknown and
			// IdentifiersSet, throw InvalidOperationException. A listed target can still throw
			// from its builder when the source kind or the string content does not fit, for
			// example Marker from DateTime, or Integer from "abc".
			return toType switch
			{
				ComplexValueType.String => ToStringValue(fromValue),
				ComplexValueType.Integer => ToIntegerValue(fromValue),
				ComplexValueType.Double => ToDoubleValue(fromValue),
				ComplexValueType.Boolean => ToBooleanValue(fromValue),
				ComplexValueType.Dimension => ToDimensionValue(fromValue),
				ComplexValueType.Angle => ToAngleValue(fromValue),
				ComplexValueType.Measurand => ToMeasurandValue(fromValue),
				ComplexValueType.Marker => ToMarkerValue(fromValue),
				ComplexValueType.GeometricalTolerance => ToGeometricalToleranceValue(fromValue),
				ComplexValueType.SurfaceGeometricalTolerance => ToSurfaceGeometricalToleranceValue(fromValue),
				ComplexValueType.DateTime => ToDateTimeValue(fromValue),
				ComplexValueType.Text => ToTextValue(fromValue),
				ComplexValueType.Roughness => ToRoughnessValue(fromValue),
				ComplexValueType.Variant => ToVariantValue(fromValue),
				_ => throw new InvalidOperationException(Resources.FailedToConvertComplexValue),
			};
		}

		/// <summary>
		/// Converts <paramref name="fromValue"/> to complex value of type <typeparamref name="T"/>.
		/// </summary>
		/// <typeparam name="T">Complex value type.</typeparam>
		/// <param name="fromValue"><see cref="ComplexValue"/> instance.</param>
		/// <returns><see cref="ComplexValue"/> instance of type <typeparamref name="T"/>, converted from <paramref name="fromValue"/>.</returns>
		/// <exception cref="InvalidOperationException">Conversion is not possible.</exception>
		public static T ConvertTo<T>(ComplexValue fromValue) where T : ComplexValue
		{
			// Null is an error here, as in Convert.
			if (fromValue == null)
			{
				throw new ArgumentNullException(nameof(fromValue));
			}

			// Exact class equality is tested before unwrapping. So ConvertTo<VariantValue> on a
			// variant copies it, whereas Convert with Variant unwraps it and wraps it again.
			if (fromValue.GetType() == typeof(T))
			{
				return (T)ComplexValueFactory.CreateCopy(fromValue);
			}

			// Convert inner variant value to its type
			if (fromValue is VariantValue variant)
			{
				// The recursion keeps T, so nested variants are unwrapped until a non-variant
				// value is reached.
				return ConvertTo<T>(variant.Value);
			}

			if (typeof(T) == typeof(StringValue))
			{
				// The double cast through ComplexValue is needed because C# does not allow a
				// direct cast from a concrete class to the type parameter T.
				return (T)(ComplexValue)ToStringValue(fromValue);
			}

			if (typeof(T) == typeof(IntegerValue))
			{
				return (T)(ComplexValue)ToIntegerValue(fromValue);
			}

			if (typeof(T) == typeof(DoubleValue))
			{
				return (T)(ComplexValue)ToDoubleValue(fromValue);
			}

			if (typeof(T) == typeof(BooleanValue))
			{
				return (T)(ComplexValue)ToBooleanValue(fromValue);
			}

			if (typeof(T) == typeof(DimensionValue))
			{
				return (T)(ComplexValue)ToDimensionValue(fromValue);
			}

			if (typeof(T) == typeof(AngleValue))
			{
				return (T)(ComplexValue)ToAngleValue(fromValue);
			}

			if (typeof(T) == typeof(AngleValue))
			{
				return (T)(ComplexValue)ToAngleValue(fromValue);
			}

			if (typeof(T) == typeof(MeasurandValue))
			{
				return (T)(ComplexValue)ToMeasurandValue(fromValue);
			}

			if (typeof(T) == typeof(MarkerValue))
			{
				return (T)(ComplexValue)ToMarkerValue(fromValue);
			}

			if (typeof(T) == typeof(GeometricalToleranceValue))
			{
				return (T)(ComplexValue)ToGeometricalToleranceValue(fromValue);
			}


			if (typeof(T) == typeof(SurfaceGeometricalToleranceValue))
			{
				return (T)(ComplexValue)ToSurfaceGeometricalToleranceValue(fromValue);
			}

			if (typeof(T) == typeof(DateTimeValue))
			{
				return (T)(ComplexValue)ToDateTimeValue(fromValue);
			}

			if (typeof(T) == typeof(TextValue))
			{
				return (T)(ComplexValue)ToTextValue(fromValue);
			}

			if (typeof(T) == typeof(RoughnessValue))
			{
				return (T)(ComplexValue)ToRoughnessValue(fromValue);
			}

			if (typeof(T) == typeof(VariantValue))
			{
				return (T)(ComplexValue)ToVariantValue(fromValue);
			}

			// Reached for T such as ImageValue, ReferenceValue, BinaryValue, or any class without
			// a branch above.
			throw new InvalidOperationException(Resources.FailedToConvertComplexValue);
		}

#region Convert To

		// From any type to string
		private static StringValue ToStringValue(ComplexValue value)
		{
			// A null value gives an empty string. The "S" argument selects
			// ComplexValue.ToString(string), while ToTextValue calls the parameterless ToString,
			// so the two targets take their text from different overloads.
			return new StringValue { Value = value?.ToString("S") ?? string.Empty };
		}

		// From any type to text
		private static TextValue ToTextValue(ComplexValue value)
		{
			// A null value gives an empty string, though Convert and ConvertTo never pass null
			// here.
			return new TextValue { Value = value?.ToString() ?? string.Empty };
		}

		// From numeric types and string to int, by using Int32.Parse()
		private static IntegerValue ToIntegerValue(ComplexValue value)
		{
			// Double-backed sources go through System.Convert.ToInt32, which rounds to the nearest
			// integer with halves going to the even neighbour (2.5 gives 2, 3.5 gives 4) and
			// throws OverflowException outside int range. Booleans map to 1 or 0, and strings go
			// through ConvertStringToInt. A DateTime uses ToOADate, its day count from 30 December
			// 1899, so noon on 1 January 1900, which is 2.5, gives 2.
			return value switch
			{
				IntegerValue _ => ((IntegerValue)value).Clone(),
				MarkerValue _ => new IntegerValue { Value = ((MarkerValue)value).Value },
				DoubleValue _ => new IntegerValue { Value = System.Convert.ToInt32(((DoubleValue)value).Value) },
				StringValue _ => new IntegerValue { Value = ConvertStringToInt((value as StringValue).Value) },
				TextValue _ => new IntegerValue { Value = ConvertStringToInt((value as TextValue).Value) },
				BooleanValue _ => new IntegerValue { Value = ((BooleanValue)value).Value ? 1 : 0 },
				DimensionValue _ => new IntegerValue { Value = System.Convert.ToInt32(((DimensionValue)value).Value) },
				AngleValue _ => new IntegerValue { Value = System.Convert.ToInt32(((AngleValue)value).Value) },
				GeometricalToleranceValue _ => new IntegerValue { Value = System.Convert.ToInt32(((GeometricalToleranceValue)value).Value) },
				SurfaceGeometricalToleranceValue _ => new IntegerValue { Value = System.Convert.ToInt32(((SurfaceGeometricalToleranceValue)value).Value) },
				MeasurandValue _ => new IntegerValue { Value = System.Convert.ToInt32(((MeasurandValue)value).Value) },
				DateTimeValue _ => new IntegerValue { Value = System.Convert.ToInt32(((DateTimeValue)value).Value.ToOADate()) },
				RoughnessValue v => new IntegerValue { Value = v.UseRa ? System.Convert.ToInt32(v.Ra) : System.Convert.ToInt32(v.Rz) },
				_ => throw new InvalidOperationException(Resources.FailedToConvertComplexValue),
			};
		}

		// From numeric types and string to marker, by using Int32.Parse()
		private static MarkerValue ToMarkerValue(ComplexValue value)
		{
			// Same rules as ToIntegerValue, but there is no DateTimeValue arm, so a DateTime
			// source falls to the default and throws InvalidOperationException, as do Image and
			// Reference.
			return value switch
			{
				IntegerValue _ => new MarkerValue { Value = ((IntegerValue)value).Value },
				MarkerValue _ => ((MarkerValue)value).Clone(),
				DoubleValue _ => new MarkerValue { Value = System.Convert.ToInt32(((DoubleValue)value).Value) },
				StringValue _ => new MarkerValue { Value = ConvertStringToInt((value as StringValue).Value) },
				TextValue _ => new MarkerValue { Value = ConvertStringToInt((value as TextValue).Value) },
				BooleanValue v => new MarkerValue { Value = v.Value ? 1 : 0 },
				DimensionValue v => new MarkerValue { Value = System.Convert.ToInt32(v.Value) },
				AngleValue v => new MarkerValue { Value = System.Convert.ToInt32(v.Value) },
				GeometricalToleranceValue v => new MarkerValue { Value = System.Convert.ToInt32(v.Value) },
				SurfaceGeometricalToleranceValue v => new MarkerValue { Value = System.Convert.ToInt32(v.Value) },
				MeasurandValue v => new MarkerValue { Value = System.Convert.ToInt32(v.Value) },
				RoughnessValue v => new MarkerValue { Value = v.UseRa ? System.Convert.ToInt32(v.Ra) : System.Convert.ToInt32(v.Rz) },
				_ => throw new InvalidOperationException(Resources.FailedToConvertComplexValue),
			};
		}


		/// <summary>
		/// Wraps any source, including Image, Binary or Thread, as a type tag plus a DTO. A
		/// subclass missing from ToComplexValueType or ToDto throws
		/// UnknownComplexValueTypeException.
		/// </summary>
		private static VariantValue ToVariantValue(ComplexValue value)
		{
			return new VariantValue(new VariantValueDto
			{
				ValueType = ToComplexValueType(value),
				Value = ToDto(value)
			});
		}

		// Only a DateTime value can be converted to DateTime.
		private static DateTimeValue ToDateTimeValue(ComplexValue value)
		{
			// A DateTime source is cloned. No numeric or string source is ever parsed into a date.
			if (value is DateTimeValue)
			{
				return ((DateTimeValue)value).Clone();
			}

			throw new InvalidOperationException(Resources.FailedToConvertComplexValue);
		}

		// From any numeric type and string to measurand, by using Double.Parse()
		private static MeasurandValue ToMeasurandValue(ComplexValue value)
		{
			// Dimension sources carry their deviations, ShowDeviations and MeasurementUnitId.
			// Angle sources carry deviations and ShowDeviations only, and Double sources keep
			// Precision. Every other numeric source gives just Value: roughness takes Ra when
			// UseRa is set and Rz otherwise, and DateTime takes its ToOADate day count.
			return value switch
			{
				IntegerValue _ => new MeasurandValue { Value = ((IntegerValue)value).Value },
				DoubleValue _ => new MeasurandValue { Value = ((DoubleValue)value).Value, Precision = ((DoubleValue)value).Precision },
				StringValue _ => new MeasurandValue { Value = ConvertStringToDouble((value as StringValue).Value) },
				TextValue _ => new MeasurandValue { Value = ConvertStringToDouble((value as TextValue).Value) },
				BooleanValue v => new MeasurandValue { Value = v.Value ? 1 : 0 },
				DimensionValue v => new MeasurandValue
				{
					Value = v.Value,
					LowerDeviation = v.LowerDeviation,
					MeasurementUnitId = v.MeasurementUnitId,
					ShowDeviations = v.ShowDeviations,
					UpperDeviation = v.UpperDeviation
				},
				AngleValue v => new MeasurandValue
				{
					Value = v.Value,
					LowerDeviation = v.LowerDeviation,
					ShowDeviations = v.ShowDeviations,
					UpperDeviation = v.UpperDeviation
				},
				MeasurandValue _ => ((MeasurandValue)value).Clone(),
				MarkerValue _ => new MeasurandValue { Value = ((MarkerValue)value).Value },
				GeometricalToleranceValue _ => new MeasurandValue { Value = ((GeometricalToleranceValue)value).Value },
				SurfaceGeometricalToleranceValue _ => new MeasurandValue { Value = ((SurfaceGeometricalToleranceValue)value).Value },
				DateTimeValue _ => new MeasurandValue { Value = ((DateTimeValue)value).Value.ToOADate() },
				RoughnessValue v => new MeasurandValue { Value = v.UseRa ? v.Ra : v.Rz },
				_ => throw new InvalidOperationException(Resources.FailedToConvertComplexValue),
			};
		}

		// From any numeric type and string to double, by using Double.Parse()
		private static DoubleValue ToDoubleValue(ComplexValue value)
		{
			// Only a Measurand source passes Precision along; every other source supplies Value
			// alone. Example: a RoughnessValue with UseRa false and Rz 6.3 gives DoubleValue 6.3.
			return value switch
			{
				IntegerValue _ => new DoubleValue { Value = ((IntegerValue)value).Value },
				DoubleValue _ => ((DoubleValue)value).Clone(),
				StringValue _ => new DoubleValue { Value = ConvertStringToDouble((value as StringValue).Value) },
				TextValue _ => new DoubleValue { Value = ConvertStringToDouble((value as TextValue).Value) },
				BooleanValue v => new DoubleValue { Value = v.Value ? 1 : 0 },
				DimensionValue _ => new DoubleValue { Value = ((DimensionValue)value).Value },
				AngleValue _ => new DoubleValue { Value = ((AngleValue)value).Value },
				MeasurandValue _ => new DoubleValue { Value = ((MeasurandValue)value).Value, Precision = ((MeasurandValue)value).Precision },
				MarkerValue _ => new DoubleValue { Value = ((MarkerValue)value).Value },
				GeometricalToleranceValue _ => new DoubleValue { Value = ((GeometricalToleranceValue)value).Value },
				SurfaceGeometricalToleranceValue _ => new DoubleValue { Value = ((SurfaceGeometricalToleranceValue)value).Value },
				DateTimeValue _ => new DoubleValue { Value = ((DateTimeValue)value).Value.ToOADate() },
				RoughnessValue v => new DoubleValue { Value = v.UseRa ? v.Ra : v.Rz },
				_ => throw new InvalidOperationException(Resources.FailedToConvertComplexValue),
			};
		}

		// From numeric types, string. Converts to true, if numeric value is not 0.
		// For strings applies bool.TryParse() first; if failed, considers string non-empty to be true.
		private static BooleanValue ToBooleanValue(ComplexValue value)
		{
			switch (value)
			{
				case IntegerValue _:
					return new BooleanValue { Value = ((IntegerValue)value).Value != 0 };
				case DoubleValue _:
					return new BooleanValue { Value = ((DoubleValue)value).Value != 0 };
				case StringValue _:
					var stringValue = value as StringValue;

					// bool.TryParse accepts "true" or "false" in any letter case, with surrounding
					// whitespace allowed. Anything else falls back to the length test. Examples:
					// "False" gives false, "" gives false, and "0" or "no" gives true.
					if (bool.TryParse(stringValue.Value, out var result1))
					{
						return new BooleanValue { Value = result1 };
					}
					else
					{
						return new BooleanValue { Value = stringValue.Value.Length != 0 };
					}
				case TextValue _:
					var textValue = value as TextValue;

					// Text follows exactly the same two-step rule as the StringValue case above.
					if (bool.TryParse(textValue.Value, out var result2))
					{
						return new BooleanValue { Value = result2 };
					}

					return new BooleanValue { Value = textValue.Value.Length != 0 };
				case BooleanValue _:
					return ((BooleanValue)value).Clone();
				case DimensionValue _:
					return new BooleanValue { Value = ((DimensionValue)value).Value != 0 };
				case AngleValue _:
					return new BooleanValue { Value = ((AngleValue)value).Value != 0 };
				case MeasurandValue _:
					return new BooleanValue { Value = ((MeasurandValue)value).Value != 0 };
				case MarkerValue _:
					return new BooleanValue { Value = ((MarkerValue)value).Value != 0 };
				case GeometricalToleranceValue _:
					return new BooleanValue { Value = ((GeometricalToleranceValue)value).Value != 0 };
				case SurfaceGeometricalToleranceValue _:
					return new BooleanValue { Value = ((SurfaceGeometricalToleranceValue)value).Value != 0 };
				case DateTimeValue _:
					// A DateTime is false when ToOADate returns 0. That happens at midnight on 30
					// December 1899 and for default(DateTime).
					return new BooleanValue { Value = ((DateTimeValue)value).Value.ToOADate() != 0 };
				case RoughnessValue _:
					var roughnessValue = value as RoughnessValue;

					// Only the field that UseRa selects is tested; the other is ignored. So Ra 0
					// with Rz 1.6 and UseRa true gives false.
					return new BooleanValue { Value = roughnessValue.UseRa ? roughnessValue.Ra != 0 : roughnessValue.Rz != 0 };
				default:
					throw new InvalidOperationException(Resources.FailedToConvertComplexValue);
			}
		}

		// From numeric types and string to double, by using Double.Parse().
		private static DimensionValue ToDimensionValue(ComplexValue value)
		{
			// Angle sources keep their deviations and their frame, underline, extent and text
			// settings. Measurand sources keep only the deviations and ShowDeviations, and
			// SurfaceGeometricalTolerance keeps TextBefore and TextAfter. All other sources set
			// Value only.
			switch (value)
			{
				case IntegerValue _:
					return new DimensionValue { Value = ((IntegerValue)value).Value };
				case DoubleValue _:
					return new DimensionValue { Value = ((DoubleValue)value).Value };
				case StringValue _:
					return new DimensionValue { Value = ConvertStringToDouble((value as StringValue).Value) };
				case TextValue _:
					return new DimensionValue { Value = ConvertStringToDouble((value as TextValue).Value) };
				case BooleanValue v:
					return new DimensionValue { Value = v.Value ? 1 : 0 };
				case DimensionValue _:
					return ((DimensionValue)value).Clone();
				case AngleValue v:
					return new DimensionValue
					{
						Value = v.Value,
						LowerDeviation = v.LowerDeviation,
						ShowDeviations = v.ShowDeviations,
						ShowFrame = v.ShowFrame,
						ShowToleranceExtent = v.ShowToleranceExtent,
						UpperDeviation = v.UpperDeviation,
						ShowUnderline = v.ShowUnderline,
						TextBefore = v.TextBefore,
						TextAfter = v.TextAfter
					};
				case MeasurandValue v:
					return new DimensionValue
					{
						Value = v.Value,
						ShowDeviations = v.ShowDeviations,
						LowerDeviation = v.LowerDeviation,
						UpperDeviation = v.UpperDeviation
					};
				case MarkerValue _:
					return new DimensionValue { Value = ((MarkerValue)value).Value };
				case GeometricalToleranceValue _:
					return new DimensionValue { Value = ((GeometricalToleranceValue)value).Value };
				case SurfaceGeometricalToleranceValue v:
					return new DimensionValue { Value = v.Value, TextBefore = v.TextBefore, TextAfter = v.TextAfter };
				case DateTimeValue _:
					return new DimensionValue { Value = ((DateTimeValue)value).Value.ToOADate() };
				case RoughnessValue v:
					return new DimensionValue { Value = v.UseRa ? v.Ra : v.Rz };
				default:
					throw new InvalidOperationException(Resources.FailedToConvertComplexValue);
			}
		}

		/// <summary>
		/// Only a SurfaceGeometricalTolerance source carries an extra field, RestrictedLength.
		/// Every other kind contributes Value alone, with roughness choosing Ra or Rz by UseRa and
		/// DateTime using its OA day count.
		/// </summary>
		private static GeometricalToleranceValue ToGeometricalToleranceValue(ComplexValue value)
		{
			switch (value)
			{
				case IntegerValue _:
					return new GeometricalToleranceValue { Value = ((IntegerValue)value).Value };
				case DoubleValue _:
					return new GeometricalToleranceValue { Value = ((DoubleValue)value).Value };
				case StringValue _:
					return new GeometricalToleranceValue { Value = ConvertStringToDouble((value as StringValue).Value) };
				case TextValue _:
					return new GeometricalToleranceValue { Value = ConvertStringToDouble((value as TextValue).Value) };
				case BooleanValue v:
					return new GeometricalToleranceValue { Value = v.Value ? 1 : 0 };
				case DimensionValue _:
					return new GeometricalToleranceValue { Value = ((DimensionValue)value).Value };
				case AngleValue _:
					return new GeometricalToleranceValue { Value = ((AngleValue)value).Value };
				case MeasurandValue _:
					return new GeometricalToleranceValue { Value = ((MeasurandValue)value).Value };
				case MarkerValue _:
					return new GeometricalToleranceValue { Value = ((MarkerValue)value).Value };
				case GeometricalToleranceValue _:
					return ((GeometricalToleranceValue)value).Clone();
				case SurfaceGeometricalToleranceValue v:
					return new GeometricalToleranceValue { Value = v.Value, RestrictedLength = v.RestrictedLength };
				case DateTimeValue _:
					return new GeometricalToleranceValue { Value = ((DateTimeValue)value).Value.ToOADate() };
				case RoughnessValue v:
					return new GeometricalToleranceValue { Value = v.UseRa ? v.Ra : v.Rz };
				default:
					throw new InvalidOperationException(Resources.FailedToConvertComplexValue);
			}
		}

		/// <summary>
		/// Mirrors ToGeometricalToleranceValue: RestrictedLength is carried over only from a
		/// GeometricalTolerance source, and every other kind gives Value alone.
		/// </summary>
		private static SurfaceGeometricalToleranceValue ToSurfaceGeometricalToleranceValue(ComplexValue value)
		{
			switch (value)
			{
				case IntegerValue _:
					return new SurfaceGeometricalToleranceValue { Value = ((IntegerValue)value).Value };
				case DoubleValue _:
					return new SurfaceGeometricalToleranceValue { Value = ((DoubleValue)value).Value };
				case StringValue _:
					return new SurfaceGeometricalToleranceValue { Value = ConvertStringToDouble((value as StringValue).Value) };
				case TextValue _:
					return new SurfaceGeometricalToleranceValue { Value = ConvertStringToDouble((value as TextValue).Value) };
				case BooleanValue v:
					return new SurfaceGeometricalToleranceValue { Value = v.Value ? 1 : 0 };
				case DimensionValue _:
					return new SurfaceGeometricalToleranceValue { Value = ((DimensionValue)value).Value };
				case AngleValue _:
					return new SurfaceGeometricalToleranceValue { Value = ((AngleValue)value).Value };
				case MeasurandValue _:
					return new SurfaceGeometricalToleranceValue { Value = ((MeasurandValue)value).Value };
				case MarkerValue _:
					return new SurfaceGeometricalToleranceValue { Value = ((MarkerValue)value).Value };
				case GeometricalToleranceValue v:
					return new SurfaceGeometricalToleranceValue { Value = v.Value, RestrictedLength = v.RestrictedLength };
				case SurfaceGeometricalToleranceValue _:
					return ((SurfaceGeometricalToleranceValue)value).Clone();
				case DateTimeValue _:
					return new SurfaceGeometricalToleranceValue { Value = ((DateTimeValue)value).Value.ToOADate() };
				case RoughnessValue v:
					return new SurfaceGeometricalToleranceValue { Value = v.UseRa ? v.Ra : v.Rz };
				default:
					throw new InvalidOperationException(Resources.FailedToConvertComplexValue);
			}
		}

		// From numeric types and string to double, by using Double.Parse()
		private static AngleValue ToAngleValue(ComplexValue value)
		{
			// Mirrors ToDimensionValue with the roles swapped. A Dimension source keeps its
			// tolerance and display settings, a Measurand keeps deviations and ShowDeviations, and
			// a SurfaceGeometricalTolerance keeps TextBefore and TextAfter.
			switch (value)
			{
				case IntegerValue _:
					return new AngleValue { Value = ((IntegerValue)value).Value };
				case DoubleValue _:
					return new AngleValue { Value = ((DoubleValue)value).Value };
				case StringValue _:
					return new AngleValue { Value = ConvertStringToDouble((value as StringValue).Value) };
				case TextValue _:
					return new AngleValue { Value = ConvertStringToDouble((value as TextValue).Value) };
				case BooleanValue v:
					return new AngleValue { Value = v.Value ? 1 : 0 };
				case DimensionValue v:
					{
						return new AngleValue
						{
							Value = v.Value,
							LowerDeviation = v.LowerDeviation,
							ShowDeviations = v.ShowDeviations,
							ShowFrame = v.ShowFrame,
							ShowToleranceExtent = v.ShowToleranceExtent,
							UpperDeviation = v.UpperDeviation,
							ShowUnderline = v.ShowUnderline,
							TextBefore = v.TextBefore,
							TextAfter = v.TextAfter
						};
					}
				case AngleValue _:
					return ((AngleValue)value).Clone();
				case MeasurandValue v:
					return new AngleValue
					{
						Value = v.Value,
						LowerDeviation = v.LowerDeviation,
						ShowDeviations = v.ShowDeviations,
						UpperDeviation = v.UpperDeviation
					};
				case MarkerValue _:
					return new AngleValue { Value = ((MarkerValue)value).Value };
				case GeometricalToleranceValue _:
					return new AngleValue { Value = ((GeometricalToleranceValue)value).Value };
				case SurfaceGeometricalToleranceValue v:
					return new AngleValue { Value = v.Value, TextBefore = v.TextBefore, TextAfter = v.TextAfter };
				case DateTimeValue _:
					return new AngleValue { Value = ((DateTimeValue)value).Value.ToOADate() };
				case RoughnessValue v:
					return new AngleValue { Value = v.UseRa ? v.Ra : v.Rz };
				default:
					throw new InvalidOperationException(Resources.FailedToConvertComplexValue);
			}
		}

		/// <summary>
		/// Every non-roughness source is written into Ra with UseRa set. So an Rz value comes back
		/// as Ra after a round trip: Rz 3.2 with UseRa false becomes DoubleValue 3.2, then
		/// RoughnessValue Ra 3.2 with UseRa true.
		/// </summary>
		private static RoughnessValue ToRoughnessValue(ComplexValue value)
		{
			switch (value)
			{
				case IntegerValue _:
					return new RoughnessValue { Ra = ((IntegerValue)value).Value, UseRa = true };
				case DoubleValue _:
					return new RoughnessValue { Ra = ((DoubleValue)value).Value, UseRa = true };
				case StringValue _:
					return new RoughnessValue { Ra = ConvertStringToDouble((value as StringValue).Value), UseRa = true };
				case TextValue _:
					return new RoughnessValue { Ra = ConvertStringToDouble((value as TextValue).Value), UseRa = true };
				case BooleanValue v:
					return new RoughnessValue { Ra = v.Value ? 1 : 0, UseRa = true };
				case DimensionValue _:
					return new RoughnessValue { Ra = ((DimensionValue)value).Value, UseRa = true };
				case AngleValue _:
					return new RoughnessValue { Ra = ((AngleValue)value).Value, UseRa = true };
				case GeometricalToleranceValue _:
					return new RoughnessValue { Ra = ((GeometricalToleranceValue)value).Value, UseRa = true };
				case SurfaceGeometricalToleranceValue v:
					return new RoughnessValue { Ra = v.Value, UseRa = true };
				case MeasurandValue _:
					return new RoughnessValue { Ra = ((MeasurandValue)value).Value, UseRa = true };
				case MarkerValue _:
					return new RoughnessValue { Ra = ((MarkerValue)value).Value, UseRa = true };
				case DateTimeValue _:
					return new RoughnessValue { Ra = ((DateTimeValue)value).Value.ToOADate(), UseRa = true };
				case RoughnessValue _:
					return ((RoughnessValue)value).Clone();
				default:
					throw new InvalidOperationException(Resources.FailedToConvertComplexValue);
			}
		}

#endregion

#region Checks

		// Checks whether value can be within [int.MinValue; int.MaxValue] range
		private static bool CheckIntOverflow(double value)
		{
			// NaN fails both comparisons and returns false, as do the infinities, and 3e9 returns
			// false. The bounds are stricter than ToInt32 needs, since int.MaxValue + 0.4 is also
			// rejected, so System.Convert.ToInt32 never receives a value it would refuse.
			return value >= int.MinValue && value <= int.MaxValue;
		}

		/// <summary>
		/// Only string, text, boolean, int-backed and double-backed kinds are listed. Every other
		/// source, DateTime included, falls to the default and reports false.
		/// </summary>
		private static bool CanConvertToInteger(ComplexValue fromValue)
		{
			switch (fromValue)
			{
				case IntegerValue _:
				case MarkerValue _:
				case BooleanValue _:
					return true;
				// Text and String sources must parse as an int, not merely as a number, in one of
				// the two cultures the string overload tries.
				case TextValue _:
					return CanConvertToInteger((fromValue as TextValue).Value);
				case StringValue _:
				return CanConvertToInteger((fromValue as StringValue).Value);
				case DoubleValue _:
					// Double-backed kinds only need an in-range value; the rounding happens later
					// in System.Convert.ToInt32.
					return CheckIntOverflow((fromValue as DoubleValue).Value);
				case DimensionValue _:
					return CheckIntOverflow((fromValue as DimensionValue).Value);
				case GeometricalToleranceValue _:
					return CheckIntOverflow((fromValue as GeometricalToleranceValue).Value);
				case SurfaceGeometricalToleranceValue _:
					return CheckIntOverflow((fromValue as SurfaceGeometricalToleranceValue).Value);
				case MeasurandValue _:
					return CheckIntOverflow((fromValue as MeasurandValue).Value);
				case RoughnessValue _:
					{
						var currentValue = (fromValue as RoughnessValue);

						// Only the field that UseRa selects is range-checked, which is the same
						// field ToIntegerValue and ToMarkerValue read.
						return currentValue.UseRa ? CheckIntOverflow(currentValue.Ra) : CheckIntOverflow(currentValue.Rz);
					}
				case AngleValue _:
					return CheckIntOverflow((fromValue as AngleValue).Value);
				default:
					return false;
			}
		}

		private static bool CanConvertToInteger(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}

			// Invariant culture is tried first and then the current UI culture, the same order
			// ConvertStringToInt uses, so a true result means that conversion accepts the same
			// text. NumberStyles.Any allows group separators, so "1,000" is 1000 under invariant
			// culture.
			if (int.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out _))
			{
				return true;
			}

			if (int.TryParse(text, NumberStyles.Any, CultureInfo.CurrentUICulture, out _))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Non-string sources other than image and reference count as convertible, since each
		/// double conversion reads a numeric field directly.
		/// </summary>
		private static bool CanConvertToDouble(ComplexValue fromValue)
		{
			// Unsupported kinds have already been filtered by IsSupported in both callers. Only
			// the two kinds the Boolean rule also excludes are refused here.
			if (fromValue is ImageValue || fromValue is ReferenceValue)
			{
				return false;
			}

			if (fromValue is TextValue textValue)
            {
                return CanConvertToDouble(textValue.Value);
            }

            // The pattern variable str binds only for a StringValue. Any other source makes the
            // negation true without any parsing.
            return !(fromValue is StringValue str) || CanConvertToDouble(str.Value);
        }

        private static bool CanConvertToDouble(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}

			// NumberStyles.Any allows group separators, so invariant parsing can accept text
			// written for another culture: "1,5" parses as 15 here. The current UI culture is
			// tried only when invariant parsing fails outright.
			if (double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out _))
			{
				return true;
			}

			if (double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentUICulture, out _))
			{
				return true;
			}

			return false;
		}

		// Checks if type is supported for conversion
		private static bool IsSupported(ComplexValueType valueType)
		{
			// Image, Reference, Marker, Variant and the numeric and text kinds pass. None of these
			// four excluded kinds has an arm in any To...Value builder except ToVariantValue,
			// which takes any source.
			return valueType != ComplexValueType.Unknown &&
				valueType != ComplexValueType.Binary &&
				valueType != ComplexValueType.Thread &&
				valueType != ComplexValueType.IdentifiersSet;
		}

		// Checks if required type that can store double value
		private static bool IsTypeNominalDouble(ComplexValueType type)
		{
			// Used only as the final test in CanConvert. CanConvertTo names the same targets by
			// class instead.
			switch (type)
			{
				case ComplexValueType.Double:
				case ComplexValueType.Measurand:
				case ComplexValueType.Dimension:
				case ComplexValueType.Angle:
				case ComplexValueType.Roughness:
				case ComplexValueType.GeometricalTolerance:
				case ComplexValueType.SurfaceGeometricalTolerance:
					return true;
				default:
					return false;
			}
		}
#endregion

#region Conversion Helpers

		private static double ConvertStringToDouble(string value)
		{
			// Text that fails both cultures, including null and empty, throws
			// InvalidOperationException instead of yielding a default of 0. CanConvertToDouble
			// applies the same two attempts beforehand.
			if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
			{
				return result;
			}
			else if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out result))
			{
				return result;
			}

			throw new InvalidOperationException(Resources.FailedToConvertStringToDouble);
		}

		private static int ConvertStringToInt(string value)
		{
			// NumberStyles.Any also allows parentheses and currency symbols, so "(12)" parses as
			// -12. Text that fails in both cultures throws InvalidOperationException.
			if (int.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
			{
				return result;
			}
			else if (int.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture, out result))
			{
				return result;
			}

			throw new InvalidOperationException(Resources.FailedToConvertStringToInteger);
		}

#endregion
	}
}
