/*
 * Holds a double-valued property of an API object and turns it into value data, bytes, equality
 * results and comparisons. Each field is paired with a metadata entry: the getters read it through
 * RequestData, and SetValue writes the same field when an incoming index matches that entry. Mode
 * decides which fields count. ToValueData builds the DoublePropertyValueData shape for that mode,
 * and Kind exposes the same mode as a DoubleValueKind. Equality and ordering go to
 * DoublePropertyValueData, and serialization goes to DoubleValueTools.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values.Double;
using System;

namespace Welletec.Polynom.Api.Objects
{
    internal class DoublePropertyValue : PropertyValue, IDoublePropertyValue, IEquatable<DoublePropertyValue>
    {
        public DoublePropertyValue(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId) { }

        private DoublePropertyMode _mode;
        /// <summary>
        /// Each getter passes its metadata entry and backing field by ref to RequestData, and
        /// SetValue writes the same fields, so any new field needs both a getter and a SetValue
        /// branch.
        /// </summary>
        public DoublePropertyMode Mode => RequestData(Meta.DoublePropertyValue.Mode, ref _mode);

        private IMeasureUnit _measureUnit;
        public IMeasureUnit MeasureUnit => RequestData(Meta.DoublePropertyValue.MeasureUnit, ref _measureUnit);

        private double _value;
        public double Value => RequestData(Meta.DoublePropertyValue.Value, ref _value);

        private double _minValue;
        public double MinValue => RequestData(Meta.DoublePropertyValue.MinValue, ref _minValue);

        private double _maxValue;
        public double MaxValue => RequestData(Meta.DoublePropertyValue.MaxValue, ref _maxValue);

        private double _lowerTolerance;
        public double LowerTolerance => RequestData(Meta.DoublePropertyValue.LowerTolerance, ref _lowerTolerance);

        private double _upperTolerance;
        public double UpperTolerance => RequestData(Meta.DoublePropertyValue.UpperTolerance, ref _upperTolerance);

        /// <summary>
        /// Mode is read first, and only the fields that mode needs are requested; for example Range
        /// reads MinValue and MaxValue but not Value. A mode outside these four throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public override IPropertyValueData ToValueData() =>
            Mode == DoublePropertyMode.SingleValue
            ? new DoublePropertyValueData(base.Definition, Value, MeasureUnit)
            : Mode == DoublePropertyMode.Range
            ? new DoublePropertyValueData(base.Definition, MinValue, MaxValue, MeasureUnit)
            : Mode == DoublePropertyMode.Tolerance
            ? new DoublePropertyValueData(base.Definition, Value, LowerTolerance, UpperTolerance, MeasureUnit)
            : Mode == DoublePropertyMode.NumberInRange
            ? new DoublePropertyValueData(base.Definition, DoublePropertyMode.NumberInRange, Value, MinValue, MaxValue, MeasureUnit)
            : throw new ArgumentOutOfRangeException();

        protected override bool SetValue(byte index, object value)
        {
            // The base class gets the index first; if it claims it, none of the double-specific
            // checks run.
            if (base.SetValue(index, value))
                return true;

            if (Meta.DoublePropertyValue.Mode.Match(index))
            {
                // The cast unboxes or converts directly, so a value of the wrong runtime type,
                // such as a boxed int for a double field, throws InvalidCastException.
                _mode = (DoublePropertyMode)value;
                return true;
            }

            if (Meta.DoublePropertyValue.MeasureUnit.Match(index))
            {
                _measureUnit = (IMeasureUnit)value;
                return true;
            }

            if (Meta.DoublePropertyValue.Value.Match(index))
            {
                _value = (double)value;
                return true;
            }

            if (Meta.DoublePropertyValue.MinValue.Match(index))
            {
                _minValue = (double)value;
                return true;
            }

            if (Meta.DoublePropertyValue.MaxValue.Match(index))
            {
                _maxValue = (double)value;
                return true;
            }

            if (Meta.DoublePropertyValue.LowerTolerance.Match(index))
            {
                _lowerTolerance = (double)value;
                return true;
            }

            if (Meta.DoublePropertyValue.UpperTolerance.Match(index))
            {
                _upperTolerance = (double)value;
                return true;
            }

            // False tells the caller that neither the base nor this class recognised the index.
            return false;
        }

        public override byte[] ToBytes() => DoubleValueTools.GetBytes(this);

        /// <summary>
        /// The cast keeps the underlying number, so each Mode maps to the DoubleValueKind member
        /// with the same numeric value.
        /// </summary>
        public DoubleValueKind Kind => (DoubleValueKind)Mode;

        /// <summary>
        /// With no measure unit set, this yields 0.
        /// </summary>
        public int MeasureUnitObjectId => MeasureUnit?.ObjectId ?? 0;

        /// <summary>
        /// A null argument returns false without calling EqualData.
        /// </summary>
        public bool Equals(DoublePropertyValue other) => other != null && DoublePropertyValueData.EqualData(this, other);

        /// <summary>
        /// An argument that is not IDoublePropertyValueData reaches EqualData as null.
        /// </summary>
        protected override bool InnerEquals(IPropertyValueData other) => DoublePropertyValueData.EqualData(this, other as IDoublePropertyValueData);

        /// <summary>
        /// The direct cast throws InvalidCastException when the argument is not
        /// IDoublePropertyValueData.
        /// </summary>
        protected override int InnerCompare(object other) => DoublePropertyValueData.CompareData(this, (IDoublePropertyValueData)other);

        protected override bool InnerSameAs(IPropertyValueData other)
        {
            IDoublePropertyValueData d = (other as IDoublePropertyValueData);
            // The measure unit must be the same instance, not just an equal one, before the base
            // check runs.
            return d != null && ReferenceEquals(MeasureUnit, d.MeasureUnit) && base.InnerSameAs(d);
        }
    }
}
