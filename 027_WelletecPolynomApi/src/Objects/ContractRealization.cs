/*
 * Exposes two flags of a contract realization: whether it keeps its own property values, and
 * whether that is allowed. Both are backed by private fields. The getters and the one setter pass
 * the matching metadata member and a ref to the field to the base RequestData and SendData
 * helpers. The SetValue and GetValue overrides map a byte index to those same fields for the base
 * class.
 */
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Реализация договора
    /// </summary>
    internal class ContractRealization : ApiObject, IContractRealization
    {
        /// <summary>
        /// Создать экземпляр объекта
        /// </summary>
        public ContractRealization(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Cache for OwnPropertyValues, written both by its setter through SendData and by SetValue
        /// when the index matches.
        /// </summary>
        bool _ownPropertyValues;

        /// <summary>
        /// Собственные значения свойств
        /// </summary>
        public bool OwnPropertyValues
        {
            get => RequestData(Meta.ContractRealization.OwnPropertyValues, ref _ownPropertyValues);
            set => SendData(Meta.ContractRealization.OwnPropertyValues, ref _ownPropertyValues, value);
        }

        bool _ownPropertyValuesEnabled;

        /// <summary>
        /// true, если разрешено задавать собственные значения свойств для договора
        /// </summary>
        public bool OwnPropertyValuesEnabled => RequestData(Meta.ContractRealization.OwnPropertyValuesEnabled, ref _ownPropertyValuesEnabled);

        /// <summary>
        /// Обработать кастомное свойство
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            // The base class gets first claim on each index, so only indexes it does not handle
            // reach the checks below.
            if (base.SetValue(index, value))
                return true;

            if (Meta.ContractRealization.OwnPropertyValues.Match(index))
            {
                // A null or non-bool value makes this unboxing cast throw rather than being
                // skipped.
                _ownPropertyValues = (bool)value;
                return true;
            }

            if (Meta.ContractRealization.OwnPropertyValuesEnabled.Match(index))
            {
                _ownPropertyValuesEnabled = (bool)value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Обработать кастомное свойство
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            // Only OwnPropertyValues is reported back here; OwnPropertyValuesEnabled has no setter
            // and falls through to false.
            if (Meta.ContractRealization.OwnPropertyValues.Match(index))
            {
                value = _ownPropertyValues;
                return true;
            }

            return false;
        }
    }
}
