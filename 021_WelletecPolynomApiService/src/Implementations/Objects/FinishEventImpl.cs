/*
 * Wraps one finish event model object for the API layer by passing it with the FinishEvent
 * metadata to the base class, which provides all behaviour; the SetValue override adds no writable
 * properties and only forwards to the base.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Metadata.Meta;
    using Polynom.Common.Subscriptions;
    using Welletec.Polynom.Api;
    using Wrapper.FullMdm.Interfaces;
    using Internal;
    using Interfaces;
    using Collections;
    using Operations;
    using Metadata.Base;
    using Wrapper.FullMdm.Settings;
    using Wrapper.FullMdm.Model;

    internal class FinishEventImpl : BusinessProcessItemImpl, IFinishEventImpl
    {
        internal FinishEventImpl(ObjectManager objectManager, IFinishEvent fullMdmFinishEvent) : base(objectManager, Meta.FinishEvent, fullMdmFinishEvent)
        {
            this.FinishEvent = fullMdmFinishEvent;
        }

        public IFinishEvent FinishEvent { get; }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            return false;
        }
    }
}
