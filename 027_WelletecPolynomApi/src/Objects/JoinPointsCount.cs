/*
 * Holds a join-point count as an IsRange flag, a single Value, and MinValue and MaxValue bounds,
 * each number paired with its own infinity flag. Every property reads through RequestData and
 * writes through SendData. Both are keyed by its Meta.JoinPointsCount descriptor, with the private
 * field passed by reference as the cache. SetValue and GetValue give the base class index-based
 * access to all seven fields, asking ApiObject first. The fields are independent here: nothing in
 * this class relates Value to the bounds or changes a number when its infinity flag is set.
 */
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Interfaces;

namespace Welletec.Polynom.Api.Objects
{
    internal class JoinPointsCount : ApiObject, IJoinPointsCount
    {
        /// <summary>
        /// Seven caches, one per property. The ints start at 0 and the flags at false until
        /// SetValue or a property call touches them.
        /// </summary>
        private bool _isRange;
        private int _value;
        private bool _isValueInfinity;
        private int _minValue;
        private bool _isMinValueInfinity;
        private int _maxValue;
        private bool _isMaxValueInfinity;

        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public JoinPointsCount(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

        #endregion
        #region Public properties

        /// <summary>
        /// Интервал.
        /// </summary>
        public bool IsRange
        {
            // Every property uses the same pattern: the getter returns RequestData(descriptor, ref
            // field) and the setter calls SendData(descriptor, ref field, value). A property and
            // its field must therefore always share one descriptor.
            get { return RequestData(Meta.JoinPointsCount.IsRange, ref _isRange); }
            set { SendData(Meta.JoinPointsCount.IsRange, ref _isRange, value); }
        }

        /// <summary>
        /// Значение количества точек сопряжения.
        /// </summary>
        public int Value
        {
            get { return RequestData(Meta.JoinPointsCount.Value, ref _value); }
            // For example, Value = 5 passes 5 to SendData together with Meta.JoinPointsCount.Value
            // and a reference to _value. MinValue and MaxValue accept any int, negatives included,
            // with no check in this class.
            set { SendData(Meta.JoinPointsCount.Value, ref _value, value); }
        }

        /// <summary>
        /// Является ли бесконечностью значение количества точек сопряжения?
        /// </summary>
        public bool IsValueInfinity
        {
            get { return RequestData(Meta.JoinPointsCount.IsValueInfinity, ref _isValueInfinity); }
            set { SendData(Meta.JoinPointsCount.IsValueInfinity, ref _isValueInfinity, value); }
        }

        /// <summary>
        /// Значение количества точек сопряжения начала диапазона.
        /// </summary>
        public int MinValue
        {
            get { return RequestData(Meta.JoinPointsCount.MinValue, ref _minValue); }
            set { SendData(Meta.JoinPointsCount.MinValue, ref _minValue, value); }
        }

        /// <summary>
        /// Является ли бесконечностью значение количества точек сопряжения начала диапазона?
        /// </summary>
        public bool IsMinValueInfinity
        {
            get { return RequestData(Meta.JoinPointsCount.IsMinValueInfinity, ref _isMinValueInfinity); }
            set { SendData(Meta.JoinPointsCount.IsMinValueInfinity, ref _isMinValueInfinity, value); }
        }

        /// <summary>
        /// Значение количества точек сопряжения конца диапазона.
        /// </summary>
        public int MaxValue
        {
            get { return RequestData(Meta.JoinPointsCount.MaxValue, ref _maxValue); }
            set { SendData(Meta.JoinPointsCount.MaxValue, ref _maxValue, value); }
        }

        /// <summary>
        /// Является ли бесконечностью значение количества точек сопряжения конца диапазона?
        /// </summary>
        public bool IsMaxValueInfinity
        {
            get { return RequestData(Meta.JoinPointsCount.IsMaxValueInfinity, ref _isMaxValueInfinity); }
            set { SendData(Meta.JoinPointsCount.IsMaxValueInfinity, ref _isMaxValueInfinity, value); }
        }

        #endregion
        #region Parent class

        /// <summary>
        /// An index claimed by ApiObject never reaches these checks. Otherwise the first matching
        /// descriptor wins: for MinValue with a boxed 3, _minValue becomes 3 and true is returned.
        /// Int entries must arrive as boxed int and flags as boxed bool, or the cast throws. An
        /// unmatched index returns false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if ((base.SetValue(index, value)))
                return true;
            if (Meta.JoinPointsCount.IsRange.Match(index))
            {
                _isRange = (bool)value;
                return true;
            }
            if (Meta.JoinPointsCount.Value.Match(index))
            {
                _value = (int)value;
                return true;
            }
            if (Meta.JoinPointsCount.IsValueInfinity.Match(index))
            {
                _isValueInfinity = (bool)value;
                return true;
            }
            if (Meta.JoinPointsCount.MinValue.Match(index))
            {
                _minValue = (int)value;
                return true;
            }
            if (Meta.JoinPointsCount.IsMinValueInfinity.Match(index))
            {
                _isMinValueInfinity = (bool)value;
                return true;
            }
            if (Meta.JoinPointsCount.MaxValue.Match(index))
            {
                _maxValue = (int)value;
                return true;
            }
            if (Meta.JoinPointsCount.IsMaxValueInfinity.Match(index))
            {
                _isMaxValueInfinity = (bool)value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors SetValue with the same descriptor order and returns the matched field boxed. An
        /// index that no check matches gives false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;
            if (Meta.JoinPointsCount.IsRange.Match(index))
            {
                value = _isRange;
                return true;
            }
            if (Meta.JoinPointsCount.Value.Match(index))
            {
                value = _value;
                return true;
            }
            if (Meta.JoinPointsCount.IsValueInfinity.Match(index))
            {
                value = _isValueInfinity;
                return true;
            }
            if (Meta.JoinPointsCount.MinValue.Match(index))
            {
                value = _minValue;
                return true;
            }
            if (Meta.JoinPointsCount.IsMinValueInfinity.Match(index))
            {
                value = _isMinValueInfinity;
                return true;
            }
            if (Meta.JoinPointsCount.MaxValue.Match(index))
            {
                value = _maxValue;
                return true;
            }
            if (Meta.JoinPointsCount.IsMaxValueInfinity.Match(index))
            {
                value = _isMaxValueInfinity;
                return true;
            }
            return false;
        }

        #endregion
    }
}
