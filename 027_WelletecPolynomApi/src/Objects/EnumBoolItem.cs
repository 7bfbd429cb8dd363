/*
 * Exposes one enum item whose payload is a bool, tracking the value in a local field. The Value
 * property reads and writes through RequestData and SendData, while the SetValue and GetValue
 * overrides map a metadata index onto that same field. In both overrides the base class gets the
 * index first, and the Value index is checked only after the base declines it.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values.EnumWithDescription.Bool;
using Welletec.Polynom.Common.Values.EnumWithDescription;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Тип значения перечисления "Вариант".
    /// </summary>
    internal class EnumBoolItem : EnumWithDescriptionItem, IEnumBoolItem
    {
        /// <summary>
        /// Backing field for Value; it is passed by reference to RequestData and SendData and is
        /// read and written directly by GetValue and SetValue.
        /// </summary>
        private bool _value;

        #region constructor
        /// <summary>
        /// Конструктор модели API
        /// </summary>
        /// <param name="apiObjectMeta">Метаданные объекта</param>
        /// <param name="objectId">Id объекта</param>
        public EnumBoolItem(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }
        #endregion

        /// <inheritdoc/>
        public bool Value
        {
            // The field and the Meta.EnumBoolItem.Value key are passed together, so the getter and
            // SetValue work on the same value.
            get { return RequestData(Meta.EnumBoolItem.Value, ref _value); }
            set { SendData(Meta.EnumBoolItem.Value, ref _value, value); }
        }

        /// <inheritdoc/>
        protected override bool SetValue(byte index, object value)
        {
            // Indices owned by the base item are handled there first, so only an unclaimed index
            // can match Value.
            if (base.SetValue(index, value))
                return true;
            if (Meta.EnumBoolItem.Value.Match(index))
            {
                // The unboxing cast throws InvalidCastException if the incoming object is not a
                // bool.
                _value = (bool)value;
                return true;
            }
            // False tells the caller that neither this class nor its base owns the index.
            return false;
        }

        /// <inheritdoc/>
        protected override bool GetValue(byte index, out object value)
        {
            // Same order as SetValue: base members first, then Value, and false for an unknown
            // index.
            if (base.GetValue(index, out value))
                return true;
            if (Meta.EnumBoolItem.Value.Match(index))
            {
                value = _value;
                return true;
            }
            return false;
        }
    }
}
