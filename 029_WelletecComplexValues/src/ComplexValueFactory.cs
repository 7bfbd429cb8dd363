/*
 * Builds ComplexValue instances of the twenty kinds in ComplexValueType in four ways: empty by
 * type code, from a typed DTO, from a byte array, or from a JSON string. It also copies an
 * existing value. The four creation methods only dispatch: each picks the concrete class and hands
 * the input to that class's constructor or to its static FromByteArray or FromJson method, where
 * all parsing and validation happen. All four switches list the same twenty kinds, so adding a
 * kind means adding an arm to every switch. Copying does not switch on type at all; it works for
 * any value whose class implements ICloneable.
 */
using Welletec.ComplexValues.DataModels;
using System;
using System.Text.Json;

namespace Welletec.ComplexValues
{
    /// <summary>
    /// Фабрика для создания сложных величин.
    /// </summary>
    public static class ComplexValueFactory
    {
        /// <summary>
        /// Создаёт сложное значение указанного типа.
        /// </summary>
        /// <param name="type">Тип создаваемого значения.</param>
        /// <returns>Созданное значение.</returns>
        /// <exception cref="UnknownComplexValueTypeException">Неизвестный тип.</exception>
        public static ComplexValue CreateByType(ComplexValueType type)
        {
            // Unknown is a valid input here and yields an empty UnknownValue rather than an error.
            // Only a number that matches none of the listed members reaches the discard arm, for
            // example (ComplexValueType)999. That number is passed to the exception so the
            // unrecognised code can be reported.
            return type switch
            {
                ComplexValueType.Unknown => new UnknownValue(),
                ComplexValueType.String => new StringValue(),
                ComplexValueType.Integer => new IntegerValue(),
                ComplexValueType.Double => new DoubleValue(),
                ComplexValueType.DateTime => new DateTimeValue(),
                ComplexValueType.Text => new TextValue(),
                ComplexValueType.Image => new ImageValue(),
                ComplexValueType.Reference => new ReferenceValue(),
                ComplexValueType.Boolean => new BooleanValue(),
                ComplexValueType.Binary => new BinaryValue(),
                ComplexValueType.Measurand => new MeasurandValue(),
                ComplexValueType.Dimension => new DimensionValue(),
                ComplexValueType.Angle => new AngleValue(),
                ComplexValueType.Roughness => new RoughnessValue(),
                ComplexValueType.Thread => new ThreadValue(),
                ComplexValueType.GeometricalTolerance => new GeometricalToleranceValue(),
                ComplexValueType.SurfaceGeometricalTolerance => new SurfaceGeometricalToleranceValue(),
                ComplexValueType.Marker => new MarkerValue(),
                ComplexValueType.IdentifiersSet => new IdentifiersSetValue(),
                ComplexValueType.Variant => new VariantValue(),
                _ => throw new UnknownComplexValueTypeException((int)type)
            };
        }

        /// <summary>
        /// Создаёт локальное значение из данных.
        /// </summary>
        /// <param name="data">Данные.</param>
        /// <returns>Созданное значение.</returns>
        public static ComplexValue CreateFromDto(ComplexValueDto data)
        {
            // Dispatch is on the runtime type of the DTO, and each arm hands the narrowed DTO to
            // the matching class's constructor, which copies its fields. There is no numeric type
            // code here, so the exception gets no argument. A null data matches none of the type
            // patterns but does match the discard, so null also ends in
            // UnknownComplexValueTypeException. If one DTO type derived from another, the earlier
            // arm would win, so arm order matters.
            return data switch
            {
                UnknownValueDto typed => new UnknownValue(typed),
                StringValueDto typed => new StringValue(typed),
                IntegerValueDto typed => new IntegerValue(typed),
                DoubleValueDto typed => new DoubleValue(typed),
                DateTimeValueDto typed => new DateTimeValue(typed),
                TextValueDto typed => new TextValue(typed),
                ImageValueDto typed => new ImageValue(typed),
                ReferenceValueDto typed => new ReferenceValue(typed),
                BooleanValueDto typed => new BooleanValue(typed),
                BinaryValueDto typed => new BinaryValue(typed),
                MeasurandValueDto typed => new MeasurandValue(typed),
                DimensionValueDto typed => new DimensionValue(typed),
                AngleValueDto typed => new AngleValue(typed),
                RoughnessValueDto typed => new RoughnessValue(typed),
                ThreadValueDto typed => new ThreadValue(typed),
                GeometricalToleranceValueDto typed => new GeometricalToleranceValue(typed),
                SurfaceGeometricalToleranceValueDto typed => new SurfaceGeometricalToleranceValue(typed),
                MarkerValueDto typed => new MarkerValue(typed),
                IdentifiersSetValueDto typed => new IdentifiersSetValue(typed),
                VariantValueDto typed => new VariantValue(typed),
                _ => throw new UnknownComplexValueTypeException(),
            };
        }

        /// <summary>
        /// Создаёт сложное значение указанного типа и заполняет его данными из массива байт.
        /// </summary>
        /// <param name="type">Тип создаваемого значения.</param>
        /// <param name="data">Массив байт.</param>
        /// <returns>Созданное значение.</returns>
        /// <exception cref="UnknownComplexValueTypeException">Неизвестный тип.</exception>
        public static ComplexValue CreateFromByteArray(ComplexValueType type, byte[] data)
        {
            // Each arm defers to the class's own FromByteArray, so size and content checks live in
            // that class and are not repeated here. For example, DateTimeValue accepts exactly 8
            // bytes, read as a long and decoded with DateTime.FromBinary. It throws
            // UnsupportedFormatException for any other length, or if the decode fails. A byte
            // array is only meaningful together with the type it was written for; the bytes carry
            // no type marker that could be checked here.
            return type switch
            {
                ComplexValueType.Unknown => UnknownValue.FromByteArray(data),
                ComplexValueType.String => StringValue.FromByteArray(data),
                ComplexValueType.Integer => IntegerValue.FromByteArray(data),
                ComplexValueType.Double => DoubleValue.FromByteArray(data),
                ComplexValueType.DateTime => DateTimeValue.FromByteArray(data),
                ComplexValueType.Text => TextValue.FromByteArray(data),
                ComplexValueType.Image => ImageValue.FromByteArray(data),
                ComplexValueType.Reference => ReferenceValue.FromByteArray(data),
                ComplexValueType.Boolean => BooleanValue.FromByteArray(data),
                ComplexValueType.Binary => BinaryValue.FromByteArray(data),
                ComplexValueType.Measurand => MeasurandValue.FromByteArray(data),
                ComplexValueType.Dimension => DimensionValue.FromByteArray(data),
                ComplexValueType.Angle => AngleValue.FromByteArray(data),
                ComplexValueType.Roughness => RoughnessValue.FromByteArray(data),
                ComplexValueType.Thread => ThreadValue.FromByteArray(data),
                ComplexValueType.GeometricalTolerance => GeometricalToleranceValue.FromByteArray(data),
                ComplexValueType.SurfaceGeometricalTolerance => SurfaceGeometricalToleranceValue.FromByteArray(data),
                ComplexValueType.Marker => MarkerValue.FromByteArray(data),
                ComplexValueType.IdentifiersSet => IdentifiersSetValue.FromByteArray(data),
                ComplexValueType.Variant => VariantValue.FromByteArray(data),
                _ => throw new UnknownComplexValueTypeException((int)type)
            };
        }

        /// <summary>
        /// Создаёт сложное значение указанного типа и заполняет его данными из JSON-строки.
        /// </summary>
        /// <param name="type">Тип создаваемого значения.</param>
        /// <param name="data">JSON-строка.</param>
        /// <returns>Созданное значение.</returns>
        /// <exception cref="UnknownComplexValueTypeException">Неизвестный тип.</exception>
        public static ComplexValue CreateFromJson(ComplexValueType type, string data)
        {
            // As with byte arrays, parsing is left to each class's FromJson. For DateTimeValue
            // this means deserializing a DateTimeValueDto with System.Text.Json. If the result is
            // null, as happens for the JSON literal null, it throws UnsupportedFormatException.
            // Malformed JSON surfaces as the serializer's own JsonException.
            return type switch
            {
                ComplexValueType.Unknown => UnknownValue.FromJson(data),
                ComplexValueType.String => StringValue.FromJson(data),
                ComplexValueType.Integer => IntegerValue.FromJson(data),
                ComplexValueType.Double => DoubleValue.FromJson(data),
                ComplexValueType.DateTime => DateTimeValue.FromJson(data),
                ComplexValueType.Text => TextValue.FromJson(data),
                ComplexValueType.Image => ImageValue.FromJson(data),
                ComplexValueType.Reference => ReferenceValue.FromJson(data),
                ComplexValueType.Boolean => BooleanValue.FromJson(data),
                ComplexValueType.Binary => BinaryValue.FromJson(data),
                ComplexValueType.Measurand => MeasurandValue.FromJson(data),
                ComplexValueType.Dimension => DimensionValue.FromJson(data),
                ComplexValueType.Angle => AngleValue.FromJson(data),
                ComplexValueType.Roughness => RoughnessValue.FromJson(data),
                ComplexValueType.Thread => ThreadValue.FromJson(data),
                ComplexValueType.GeometricalTolerance => GeometricalToleranceValue.FromJson(data),
                ComplexValueType.SurfaceGeometricalTolerance => SurfaceGeometricalToleranceValue.FromJson(data),
                ComplexValueType.Marker => MarkerValue.FromJson(data),
                ComplexValueType.IdentifiersSet => IdentifiersSetValue.FromJson(data),
                ComplexValueType.Variant => VariantValue.FromJson(data),
                _ => throw new UnknownComplexValueTypeException((int)type) 
            };
        }

        /// <summary>
        /// Создаёт копию сложного значения.
        /// </summary>
        /// <param name="value">Исходное сложное значение.</param>
        /// <returns>Копия сложного значения.</returns>
        /// <exception cref="ArgumentException">Переданное значение не реализует <see cref="ICloneable"/>.</exception>
        /// <exception cref="UnknownComplexValueTypeException">Неизвестный тип переданного значения.</exception>
        public static ComplexValue CreateCopy(ComplexValue value)
        {
            // Cloning is delegated to the value itself instead of switching on its type. Any
            // ComplexValue subclass that implements ICloneable can be copied. DateTimeValue, for
            // instance, implements ICloneable.Clone explicitly by calling its typed Clone, which
            // copies the stored DateTime into a new instance. A null argument also fails this type
            // test, so null produces an ArgumentException rather than a NullReferenceException.
            if (value is not ICloneable valueIc)
            {
                // The message names the missing interface through nameof, so it stays correct if
                // the interface reference is renamed.
                throw new ArgumentException($"Сложное значение не реализует интерфейс {nameof(ICloneable)}.");
            }
            else
            {
                // The cast assumes that Clone returns a ComplexValue. If an implementation
                // returned some other object, this line would throw InvalidCastException instead
                // of returning it.
                return (ComplexValue)valueIc.Clone();
            }
        }
    }
}
