/*
 * Exposes a join-points count from the model to the API as seven indexable properties: a range
 * flag, a single value and minimum and maximum bounds, each integer paired with an infinity flag.
 * GetValue and SetValue map a byte index to the matching model property once the base class
 * declines it. ProcessPropertyChangedEvent turns model property names into the matching metadata
 * events. The class adds no operations of its own. Each property is read and written on its own,
 * and nothing here keeps the flags and integers consistent with each other.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Metadata.Base;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Metadata.Metas;
    using Welletec.Polynom.Api.Service.Implementations.Collections;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Core;
    using Welletec.Polynom.Engine.Runtimemodel;
    using Welletec.Polynom.Wrapper.Common;
    using Welletec.Polynom.Wrapper.FullMdm.Impl;
    using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
    using Welletec.Polynom.Wrapper.Properties;
    using Welletec.Polynom.Wrapper.Tickets;

    internal class JoinPointsCountImpl : ModelObjectImpl, IJoinPointsCountImpl
    {
        internal JoinPointsCountImpl(ObjectManager objectManager, IJoinPointsCount fullMdmJoinPointsCount) : base(objectManager, Meta.JoinPointsCount, fullMdmJoinPointsCount, true)
        {
            JoinPointsCount = fullMdmJoinPointsCount;
        }

        public IJoinPointsCount JoinPointsCount {get;}

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            // No operations of its own: any index the base does not handle returns false.
            return false;
        }

        /// <inheritdoc/>
        protected override bool GetValue(byte index, out object? value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // Reads pass the model values through unchanged; an integer is returned even when its
            // paired infinity flag is set.
            if (Meta.JoinPointsCount.IsRange.Match(index))
            {
                value = JoinPointsCount.IsRange;
                return true;
            }

            if (Meta.JoinPointsCount.Value.Match(index))
            {
                value = JoinPointsCount.Value;
                return true;
            }

            if (Meta.JoinPointsCount.IsValueInfinity.Match(index))
            {
                value = JoinPointsCount.IsValueInfinity;
                return true;
            }

            if (Meta.JoinPointsCount.MinValue.Match(index))
            {
                value = JoinPointsCount.MinValue;
                return true;
            }

            if (Meta.JoinPointsCount.IsMinValueInfinity.Match(index))
            {
                value = JoinPointsCount.IsMinValueInfinity;
                return true;
            }

            if (Meta.JoinPointsCount.MaxValue.Match(index))
            {
                value = JoinPointsCount.MaxValue;
                return true;
            }

            if (Meta.JoinPointsCount.IsMaxValueInfinity.Match(index))
            {
                value = JoinPointsCount.IsMaxValueInfinity;
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        protected override bool SetValue(byte index, object? value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.JoinPointsCount.IsRange.Match(index))
            {
                var oldValue = JoinPointsCount.IsRange;
                // Unboxing needs a boxed bool: a null value throws despite the null-forgiving
                // operator, and any other boxed type fails the cast.
                var newValue = (bool)value!;
                // Comparing first means a write of the current value never reaches the model
                // setter, yet still counts as handled.
                if (oldValue != newValue)
                {
                    JoinPointsCount.IsRange = newValue;
                }
                return true;
            }

            if (Meta.JoinPointsCount.Value.Match(index))
            {
                var oldValue = JoinPointsCount.Value;
                // Unboxing requires an exact boxed int, so a boxed long such as 5L fails the cast
                // instead of converting.
                var newValue = (int)value!;
                if (oldValue != newValue)
                {
                    JoinPointsCount.Value = newValue;
                }
                return true;
            }

            if (Meta.JoinPointsCount.IsValueInfinity.Match(index))
            {
                var oldValue = JoinPointsCount.IsValueInfinity;
                var newValue = (bool)value!;
                if (oldValue != newValue)
                {
                    JoinPointsCount.IsValueInfinity = newValue;
                }
                return true;
            }

            // No comparison with MaxValue or with the infinity flag happens here; the new minimum
            // goes straight to the model setter.
            if (Meta.JoinPointsCount.MinValue.Match(index))
            {
                var oldValue = JoinPointsCount.MinValue;
                var newValue = (int)value!;
                if (oldValue != newValue)
                {
                    JoinPointsCount.MinValue = newValue;
                }
                return true;
            }

            if (Meta.JoinPointsCount.IsMinValueInfinity.Match(index))
            {
                var oldValue = JoinPointsCount.IsMinValueInfinity;
                var newValue = (bool)value!;
                if (oldValue != newValue)
                {
                    JoinPointsCount.IsMinValueInfinity = newValue;
                }
                return true;
            }

            if (Meta.JoinPointsCount.MaxValue.Match(index))
            {
                // Same pattern as MinValue: no check against the minimum, for example a MaxValue
                // of 2 while MinValue is 5 is still passed on.
                var oldValue = JoinPointsCount.MaxValue;
                var newValue = (int)value!;
                if (oldValue != newValue)
                {
                    JoinPointsCount.MaxValue = newValue;
                }
                return true;
            }

            if (Meta.JoinPointsCount.IsMaxValueInfinity.Match(index))
            {
                var oldValue = JoinPointsCount.IsMaxValueInfinity;
                var newValue = (bool)value!;
                if (oldValue != newValue)
                {
                    JoinPointsCount.IsMaxValueInfinity = newValue;
                }
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            // Names must equal the model's property names exactly. An unknown name falls to
            // default and raises no event here, though the base call above has already seen it.
            switch (propertyName)
            {
                case "IsRange": EnqueuePropertyEvent(Meta.JoinPointsCount.IsRange); break;
                case "Value": EnqueuePropertyEvent(Meta.JoinPointsCount.Value); break;
                case "IsValueInfinity": EnqueuePropertyEvent(Meta.JoinPointsCount.IsValueInfinity); break;
                case "MinValue": EnqueuePropertyEvent(Meta.JoinPointsCount.MinValue); break;
                case "IsMinValueInfinity": EnqueuePropertyEvent(Meta.JoinPointsCount.IsMinValueInfinity); break;
                case "MaxValue": EnqueuePropertyEvent(Meta.JoinPointsCount.MaxValue); break;
                case "IsMaxValueInfinity": EnqueuePropertyEvent(Meta.JoinPointsCount.IsMaxValueInfinity); break;
                default: break;
            }
        }
    }
}
