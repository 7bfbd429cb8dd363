/*
 * Exposes a wrapped run-time classifier reflection object to the API layer. Reads go to the base
 * class first and only then to the RunTimeType property. Change notifications from the wrapped
 * object are turned into queued property events, and writes add nothing beyond the base.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class RunTimeClassifierReflectionImpl : ModelObjectImpl, IRunTimeClassifierReflectionImpl
    {
        /// <summary>
        /// The wrapper is also stored under its own typed reference, so later reads need no cast of
        /// the object handed to the base.
        /// </summary>
        internal RunTimeClassifierReflectionImpl(ObjectManager objectManager, IRunTimeClassifierReflection fullMdmRunTimeClassifierReflection) : base(objectManager, Meta.RunTimeClassifierReflection, fullMdmRunTimeClassifierReflection, true)
        {
            RunTimeClassifierReflection = fullMdmRunTimeClassifierReflection;
        }
        public IRunTimeClassifierReflection RunTimeClassifierReflection { get; }
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }
            // This branch is reached only when the base did not claim the index. The enum is
            // returned as its integer value, so a member whose underlying value is 2 is reported
            // as 2.
            if (Meta.RunTimeClassifierReflection.RunTimeType.Match(index))
            {
                value = (int)RunTimeClassifierReflection.RunTimeType;
                return true;
            }
            return false;
        }
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }
            return false;
        }
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            // The base handles the notification first. Only a RunTimeType change adds an event
            // here, and every other name is left to the base.
            if (propertyName == nameof(IRunTimeClassifierReflection.RunTimeType))
            {
                EnqueuePropertyEvent(Meta.RunTimeClassifierReflection.RunTimeType);
            }
        }
    }
}
