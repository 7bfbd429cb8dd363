/*
 * Exposes a wrapped numerator to the API layer. It provides one operation, ResetCounter; reads of
 * the owner, counter, start number and number template; and writes of only the start number and
 * template. Each override defers to the base class first and handles only indexes the base left
 * unclaimed. Changes to the wrapped numerator, including its read-only counter, reach API clients
 * through property-changed events queued in ProcessPropertyChangedEvent.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api;
using System;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Tools;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Реализация <see cref="INumerator"/>.
    /// </summary>
    internal class NumeratorImpl : ModelObjectImpl, INumeratorImpl
    {
        #region Constructors

        /// <summary>
        /// Конструктор.
        /// </summary>
        internal NumeratorImpl(ObjectManager objectManager, INumerator fullMdmNumerator)
            : base(objectManager, Meta.Numerator, fullMdmNumerator, true)
        {
            // Stored under its concrete interface for use by the members below.
            Numerator = fullMdmNumerator;
        }

        #endregion // Constructors

        #region Wrappers

        /// <inheritdoc cref="INumeratorImpl.Numerator"/>
        public INumerator Numerator { get; }

        #endregion // Wrappers

        #region Public methods

        /// <inheritdoc />
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            // ResetCounter takes no parameters, so none are read from the operation.
            if (Meta.Numerator.ResetCounter.Match(index))
            {
                Numerator.ResetCounter();
                // The operation has no result, so ReturnVoid completes it.
                return operationImpl.ReturnVoid();
            }

            return false;
        }

        #endregion // Public methods

        #region Protected methods

        /// <inheritdoc />
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.Numerator.Owner.Match(index))
            {
                // Owner is an object and is converted to API data. The numeric and string members
                // below are returned as they are.
                value = ObjectManager.GetApiObjectData(Numerator.Owner);
                return true;
            }

            if (Meta.Numerator.Counter.Match(index))
            {
                // Counter can only be read here. No SetValue branch matches it.
                value = Numerator.Counter;
                return true;
            }

            if (Meta.Numerator.CounterStartNumber.Match(index))
            {
                value = Numerator.CounterStartNumber;
                return true;
            }

            if (Meta.Numerator.NumberTemplate.Match(index))
            {
                value = Numerator.NumberTemplate;
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.Numerator.CounterStartNumber.Match(index))
            {
                var current = Numerator.CounterStartNumber;
                // The unbox requires a boxed ulong exactly. A boxed 5UL passes, while a boxed int
                // 5 throws InvalidCastException.
                var newValue = (ulong)value;
                // An equal value skips the wrapped setter.
                if (current != newValue)
                    Numerator.CounterStartNumber = newValue;

                return true;
            }

            if (Meta.Numerator.NumberTemplate.Match(index))
            {
                var current = Numerator.NumberTemplate;
                // A null value casts to a null string without error. The != below compares string
                // contents, so null and "" count as different.
                var newValue = (System.String)value;
                if (current != newValue)
                    Numerator.NumberTemplate = newValue;

                // The index was recognised, so true is returned whether or not the template
                // changed.
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            switch(propertyName)
            {
                // Owner and Counter get events even though they are not writable here, because the
                // wrapped object can change them itself.
                case "Owner":
                    EnqueuePropertyEvent(Meta.Numerator.Owner);
                    break;
                case "Counter":
                    EnqueuePropertyEvent(Meta.Numerator.Counter);
                    break;
                                // The settable members are announced under the same metadata
                                // members that GetValue and SetValue match.
                                case "CounterStartNumber":
                    EnqueuePropertyEvent(Meta.Numerator.CounterStartNumber);
                    break;
                                case "NumberTemplate":
                    EnqueuePropertyEvent(Meta.Numerator.NumberTemplate);
                    break;
                
            }
        }

        #endregion // Protected methods
    }
}
