/*
 * Holds a double-valued property value together with an optional measure unit, in one of the modes
 * handled here: single number, range, value with tolerances, or number within a range. Each
 * constructor packs the numbers, the mode as a byte and the unit identifier into a DoubleValueData
 * record. The getters read that record back, and ToBytes hands the object to DoubleValueTools.
 * Equality and ordering go through the static EqualData and CompareData. Values with the same unit
 * object are compared directly, values whose units share a measure entity are first converted to
 * the basic unit by GetBasicValueData, and any other pair is treated as not matching.
 */
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Double;
using System;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Значение двойной точности.
    /// </summary>
    internal class DoublePropertyValueData : PropertyValueData, IDoublePropertyValueData
    {
        /// <summary>
        /// Числовое значение.
        /// </summary>
        private readonly DoubleValueData _doubleValueData;

        /// <summary>
        /// Значение свойства.
        /// </summary>
        /// <param name="propertyDefinition">Определение свойства.</param>
        /// <param name="value">Значение свойства.</param>
        /// <param name="measureUnit">Единица измерения.</param>
        public DoublePropertyValueData(IPropertyDefinition propertyDefinition, double value, IMeasureUnit measureUnit = null) : base(propertyDefinition, PropertyType.Double)
        {
            // Only Value is filled; when no unit is given, the stored unit identifier falls back
            // to ApiObjectIdentifier.Empty.
            _doubleValueData = new DoubleValueData { Mode = (byte)DoublePropertyMode.Simple, Value = value, MeasureUnitGuid = measureUnit?.Identifier ?? ApiObjectIdentifier.Empty };
            MeasureUnit = measureUnit;
        }

        /// <summary>
        /// Значение свойства.
        /// </summary>
        /// <param name="propertyDefinition">Определение свойства.</param>
        /// <param name="minValue">Минимальное значение свойства.</param>
        /// <param name="maxValue">Максимальное значение свойства.</param>
        /// <param name="measureUnit">Единица измерения.</param>
        public DoublePropertyValueData(IPropertyDefinition propertyDefinition, double minValue, double maxValue, IMeasureUnit measureUnit = null) : base(propertyDefinition, PropertyType.Double)
        {
            // Range mode stores only the two bounds; Value is not set in the record.
            _doubleValueData = new DoubleValueData { Mode = (byte)DoublePropertyMode.Range, MinValue = minValue, MaxValue = maxValue, MeasureUnitGuid = measureUnit?.Identifier ?? ApiObjectIdentifier.Empty };
            MeasureUnit = measureUnit;
        }

        /// <summary>
        /// Значение свойства.
        /// </summary>
        /// <param name="propertyDefinition">Определение свойства.</param>
        /// <param name="value">Значение свойства.</param>
        /// <param name="lowerTolerance">Нижнее отклонение свойства.</param>
        /// <param name="upperTolerance">Верхнее отклонение свойства.</param>
        /// <param name="measureUnit">Единица измерения.</param>
        public DoublePropertyValueData(IPropertyDefinition propertyDefinition, double value, double lowerTolerance, double upperTolerance, IMeasureUnit measureUnit = null) : base(propertyDefinition, PropertyType.Double)
        {
            // The tolerances go into the MinValue and MaxValue slots of the record, and
            // LowerTolerance and UpperTolerance later read them from there through
            // DoubleValueTools.
            _doubleValueData = new DoubleValueData { Mode = (byte)DoublePropertyMode.Tolerance, Value = value, MinValue = lowerTolerance, MaxValue = upperTolerance, MeasureUnitGuid = measureUnit?.Identifier ?? ApiObjectIdentifier.Empty };
            MeasureUnit = measureUnit;
        }

        /// <summary>
        /// Значение свойства.
        /// </summary>
        /// <param name="propertyDefinition">Определение свойства.</param>
        /// <param name="mode">Тип значения определения свойства.</param>
        /// <param name="value">Значение свойства.</param>
        /// <param name="minValue">Минимальное значение свойства.</param>
        /// <param name="maxValue">Максимальное значение свойства.</param>
        /// <param name="measureUnit">Единица измерения.</param>
        public DoublePropertyValueData(IPropertyDefinition propertyDefinition, DoublePropertyMode mode, double value, double minValue, double maxValue, IMeasureUnit measureUnit = null) : base(propertyDefinition, PropertyType.Double)
        {
            // The mode decides which numbers are kept: Range drops value, Tolerance and
            // NumberInRange keep all three, and Simple or any other mode keeps only value, so
            // bounds passed with Simple are discarded.
            switch(mode)
            {
                case DoublePropertyMode.Tolerance:
                    _doubleValueData = new DoubleValueData { Mode = (byte)mode, Value = value, MinValue = minValue, MaxValue = maxValue, MeasureUnitGuid = measureUnit?.Identifier ?? ApiObjectIdentifier.Empty };
                    break;
                case DoublePropertyMode.Range:
                    _doubleValueData = new DoubleValueData { Mode = (byte)mode, MinValue = minValue, MaxValue = maxValue, MeasureUnitGuid = measureUnit?.Identifier ?? ApiObjectIdentifier.Empty };
                    break;
                case DoublePropertyMode.NumberInRange:
                    _doubleValueData = new DoubleValueData { Mode = (byte)mode, Value = value, MinValue = minValue, MaxValue = maxValue, MeasureUnitGuid = measureUnit?.Identifier ?? ApiObjectIdentifier.Empty };
                    break;
                default:
                    _doubleValueData = new DoubleValueData { Mode = (byte)mode, Value = value, MeasureUnitGuid = measureUnit?.Identifier ?? ApiObjectIdentifier.Empty };
                    break;                
            }
            MeasureUnit = measureUnit;
        }

        /// <summary>
        /// The unit identifier inside the passed record is overwritten from measureUnit, so the
        /// record agrees with the MeasureUnit property even if it arrived with another identifier.
        /// </summary>
        public DoublePropertyValueData(DoublePropertyDefinition doublePropertyDefinition, DoubleValueData data, IMeasureUnit measureUnit) : base(doublePropertyDefinition, PropertyType.Double)
        {
            data.MeasureUnitGuid = measureUnit?.Identifier ?? ApiObjectIdentifier.Empty;
            _doubleValueData= data;
            MeasureUnit = measureUnit;
        }

        /// <summary>
        /// Unlike the overload taking IPropertyDefinition, this one stores value, minValue and
        /// maxValue whatever the mode is.
        /// </summary>
        public DoublePropertyValueData(DoublePropertyDefinition doublePropertyDefinition, DoublePropertyMode mode, double value, double minValue, double maxValue, IMeasureUnit measureUnit) : base(doublePropertyDefinition, PropertyType.Double)
        {
            _doubleValueData=new DoubleValueData { Mode = (byte)mode, MeasureUnitGuid = measureUnit?.Identifier ?? ApiObjectIdentifier.Empty, Value=value, MinValue=minValue, MaxValue=maxValue };
            MeasureUnit = measureUnit;
        }

        /// <summary>
        /// Exposes the raw record inside the assembly; its MinValue and MaxValue are the stored
        /// slots, not the results of the MinValue and MaxValue properties.
        /// </summary>
        internal DoubleValueData DoubleValueData => _doubleValueData;

        /// <summary>
        /// Единица измерения.
        /// </summary>
        public IMeasureUnit MeasureUnit { get; }

        /// <summary>
        /// Тип свойства двойной точности.
        /// </summary>
        public DoublePropertyMode Mode => (DoublePropertyMode)_doubleValueData.Mode;

        /// <summary>
        /// A double value always counts as present, even when its number is zero.
        /// </summary>
        public override bool IsNull => false;

        /// <summary>
        /// Нижнее отклонение свойства.
        /// </summary>
        public double LowerTolerance => DoubleValueTools.GetLowerTolerance(this, _doubleValueData.MinValue);

        /// <summary>
        /// Верхнее отклонение свойства.
        /// </summary>
        public double UpperTolerance => DoubleValueTools.GetUpperTolerance(this, _doubleValueData.MaxValue);

        /// <summary>
        /// Идентификатор единицы измерения.
        /// </summary>
        public int MeasureUnitObjectId => MeasureUnit?.ObjectId ?? 0;

        /// <summary>
        /// Абстрактный тип свойства (для сравнений).
        /// </summary>
        public DoubleValueKind Kind => (DoubleValueKind)Mode;

        /// <summary>
        /// Value is read straight from the record, while MinValue and MaxValue below go through
        /// DoubleValueTools, which receives this object as well as the stored number.
        /// </summary>
        public double Value => _doubleValueData.Value;

        public double MinValue => DoubleValueTools.GetMinValue(this, _doubleValueData.MinValue);

        public double MaxValue => DoubleValueTools.GetMaxValue(this, _doubleValueData.MaxValue);

        /// <summary>
        /// Преобразует в массив байтов.
        /// </summary>
        /// <returns>Массив байтов.</returns>
        public override byte[] ToBytes()
        {
            // Serialization is delegated entirely to DoubleValueTools, which gets the whole object
            // rather than the record.
            return DoubleValueTools.GetBytes(this);
        }

        /// <summary>
        /// Equality allows unit conversion, so two values in different units of the same measure
        /// entity can be equal.
        /// </summary>
        public bool Equals(IDoublePropertyValueData other)
        {           
            return EqualData(this, other);
        }

        /// <summary>
        /// Rebuilds the value with every number passed through the source unit's
        /// ConvertToBasicUnit; the result carries no unit, so its MeasureUnit is null and its
        /// identifier is Empty. It needs data.MeasureUnit to be non-null, which EqualData and
        /// CompareData ensure by checking both measure entities first.
        /// </summary>
        internal static DoublePropertyValueData GetBasicValueData(IDoublePropertyValueData data)
        {
            switch (data.Mode)
            {
                case DoublePropertyMode.Simple:
                    return new DoublePropertyValueData(data.Definition, data.MeasureUnit.ConvertToBasicUnit(data.Value));
                case DoublePropertyMode.Range:
                    return new DoublePropertyValueData(data.Definition, data.MeasureUnit.ConvertToBasicUnit(data.MinValue), data.MeasureUnit.ConvertToBasicUnit(data.MaxValue));
                case DoublePropertyMode.Tolerance:
                    // The converted MinValue and MaxValue are passed to the tolerance constructor,
                    // so they land in the tolerance slots of the new record.
                    return new DoublePropertyValueData(data.Definition, data.MeasureUnit.ConvertToBasicUnit(data.Value), data.MeasureUnit.ConvertToBasicUnit(data.MinValue), data.MeasureUnit.ConvertToBasicUnit(data.MaxValue));
                case DoublePropertyMode.NumberInRange:
                    return new DoublePropertyValueData(data.Definition, DoublePropertyMode.NumberInRange, data.MeasureUnit.ConvertToBasicUnit(data.Value), data.MeasureUnit.ConvertToBasicUnit(data.MinValue), data.MeasureUnit.ConvertToBasicUnit(data.MaxValue));
                default:
                    // Modes other than the four handled above cannot be converted and raise
                    // ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException();
            }
        }   

        internal static bool EqualData(IDoublePropertyValueData lhsData, IDoublePropertyValueData rhsData)
        {
            // Different modes are never equal, for example a Simple 5 and a Range from 5 to 5.
            if (lhsData == null || rhsData == null || lhsData.Mode != rhsData.Mode)
            {
                return false;
            }

            // Interfaces cannot overload ==, so this compares unit references; two values that
            // both have no unit also take this direct path.
            if (lhsData.MeasureUnit == rhsData.MeasureUnit)
            {
                return DoubleValueTools.Equal(lhsData, rhsData);
            }

            var lhsEntity = lhsData.MeasureUnit?.MeasureEntity;
            var rhsEntity = rhsData.MeasureUnit?.MeasureEntity;
            // A value without a unit never equals a value with one, and units of different
            // entities, such as a length and a mass, never match.
            if ((lhsEntity == null) || (rhsEntity == null) || (lhsEntity != rhsEntity))
            {
                return false;
            }

            // For example, 10 in one unit and 1 in a ten-times larger unit of the same entity are
            // compared only after both are converted to the basic unit.
            return DoubleValueTools.Equal(GetBasicValueData(lhsData), GetBasicValueData(rhsData));
        }

        internal static int CompareData(IDoublePropertyValueData lhsData, IDoublePropertyValueData rhsData)
        {
            if (lhsData == null || rhsData == null)
            {
                // A null on either side yields 1 rather than ordering null before or after values.
                return 1;
            }

            if (lhsData.MeasureUnit == rhsData.MeasureUnit)
            {
                return DoubleValueTools.Compare(lhsData, rhsData);
            }

            var lhsEntity = lhsData.MeasureUnit?.MeasureEntity;
            var rhsEntity = rhsData.MeasureUnit?.MeasureEntity;
            if (lhsEntity == null || rhsEntity == null || lhsEntity != rhsEntity)
            {
                // Units of different entities also yield 1, whichever side is which, so such pairs
                // have no consistent order.
                return 1;
            }

            return DoubleValueTools.Compare(GetBasicValueData(lhsData), GetBasicValueData(rhsData));
        }

        protected override int InnerCompare(IPropertyValueData other)
        {
            // A null other reaches CompareData and yields 1, while a non-null other that is not a
            // double value throws InvalidCastException at the cast.
            return CompareData(this, (IDoublePropertyValueData)other);
        }

        public override bool Equals(object obj)
        {
            // Objects that are not double values become null here and so compare unequal.
            return Equals(obj as IDoublePropertyValueData);
        }

        protected override bool InnerSameAs(IPropertyValueData other)
        {
            // This is stricter than Equals, because it also requires the very same unit object, so
            // values that are equal only after conversion are not the same.
            return (other is IDoublePropertyValueData data) &&
                   (MeasureUnit == data.MeasureUnit) && Equals(data);
        }

        public override int GetHashCode()
        {
            // The hash uses only the numbers, never the unit. For a range from 1 to 2 it is
            // 13*h(1)+h(2), while a range from 2 to 1 gives 13*h(2)+h(1), so the order of the
            // bounds matters.
            switch (Mode)
            {
                case DoublePropertyMode.Simple:
                    return Value.GetHashCode();
                case DoublePropertyMode.Range:
                    return 13 * MinValue.GetHashCode() + MaxValue.GetHashCode();
                case DoublePropertyMode.Tolerance:
                    return 17 * Value.GetHashCode() + 13 * MinValue.GetHashCode() + MaxValue.GetHashCode();
                case DoublePropertyMode.NumberInRange:
                    // NumberInRange adds a term for the sum of the bounds on top of the Tolerance
                    // formula, with the weights 23, 17, 13 and 1.
                    return 23 * (MinValue + MaxValue).GetHashCode() + 17 * Value.GetHashCode() + 13 * MinValue.GetHashCode() + MaxValue.GetHashCode();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
