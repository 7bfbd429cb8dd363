/*
 * Exposes an MDM enumeration item that carries a double value to the object API, on top of the
 * enum-with-description item base class. Every override first delegates to the base class and only
 * handles its own member index when the base did not claim it. Value is read as a boxed double and
 * written back after a cast. Writes reach the MDM object only when the value differs. An MDM
 * change notification for Value becomes a queued property event.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using System.Linq;
using Interface = Welletec.Polynom.Api.Service.Implementations.Interfaces.IEnumDoubleItemImpl;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Элемент перечисления с описанием и значением double.
    /// </summary>
    internal class EnumDoubleItemImpl : EnumWithDescriptionItemImpl, Interface
    {
        /// <summary>
        /// Элемент перечисления с описанием и значением double.
        /// </summary>
        /// <param name="objectManager">Кеш.</param>
        /// <param name="fullMdmEnumDoubleItem">Обертка над MDM элемента перечисления с описанием и значением double.</param>
        internal EnumDoubleItemImpl(ObjectManager objectManager, IEnumDoubleItem fullMdmEnumDoubleItem)
            : base(objectManager, Meta.EnumDoubleItem, fullMdmEnumDoubleItem)
        {
            // Keeps the typed wrapper, since the base only sees it under a broader type.
            EnumDoubleItem = fullMdmEnumDoubleItem;
        }

        /// <see cref="Interface.EnumDoubleItem"/>
        public IEnumDoubleItem EnumDoubleItem { get; }

        /// <see cref="IEnumDoubleItemImpl.ExecuteOperation"/>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            // No operation of its own exists, so an index the base rejects is not handled.
            return false;
        }

        /// <see cref="IEnumWithDescriptionItemImpl.GetValue"/>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.EnumDoubleItem.Value.Match(index))
            {
                // The double is returned boxed as it is, with no ObjectManager conversion.
                value = EnumDoubleItem.Value;
                return true;
            }

            return false;
        }

        /// <see cref="IEnumWithDescriptionItemImpl.SetValue"/>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.EnumDoubleItem.Value.Match(index))
            {
                var from = EnumDoubleItem.Value;
                // An unboxing cast, so a boxed int such as 5 throws InvalidCastException instead
                // of being widened to 5.0.
                var to = (double)value;
                // The setter is called only on a real change; NaN never equals itself, so writing
                // NaN over NaN still calls it.
                if (from != to)
                {
                    EnumDoubleItem.Value = to;
                }

                // Reports the index as handled even when the value was unchanged and nothing was
                // written.
                return true;
            }

            return false;
        }

        /// <see cref="EnumWithDescriptionItemImpl.ProcessPropertyChangedEvent"/>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // Base events are queued before the Value event added here.
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case nameof(IEnumDoubleItem.Value):
                {
                    EnqueuePropertyEvent(Meta.EnumDoubleItem.Value);
                    break;
                }
            }
        }
    }
}
