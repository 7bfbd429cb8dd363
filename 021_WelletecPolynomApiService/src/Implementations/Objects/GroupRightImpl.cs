/*
 * Exposes a group right object through index-based property access. Reads and writes of
 * IsOverridden are routed by metadata index, and every index is offered to the base class first.
 * Change notifications for IsOverridden become queued property events.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class GroupRightImpl : StructureRightImpl, IGroupRightImpl
    {
        /// <summary>
        /// The Meta.GroupRight descriptor passed to the base selects this type's metadata, and the
        /// same object is also kept below under its typed interface.
        /// </summary>
        internal GroupRightImpl(ObjectManager objectManager, Welletec.Polynom.Api.IGroupRight fullMdmGroupRight)
            : base(objectManager, Meta.GroupRight, fullMdmGroupRight)
        {
            GroupRight = fullMdmGroupRight;
        }
        public Welletec.Polynom.Api.IGroupRight GroupRight { get; }
        protected override bool GetValue(byte index, out object? value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.GroupRight.IsOverridden.Match(index))
            {
                value = GroupRight.IsOverridden;
                return true;
            }
            return false;
        }
        protected override bool SetValue(byte index, object? value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.GroupRight.IsOverridden.Match(index))
            {
                // The value is expected to be a boxed bool; the wrapped object is written only
                // when the new value differs from the current one.
                if (GroupRight.IsOverridden != (bool)value)
                {
                    GroupRight.IsOverridden = (bool)value;
                }
                return true;
            }
            return false;
        }
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string? propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case nameof(GroupRight.IsOverridden):
                    EnqueuePropertyEvent(Meta.GroupRight.IsOverridden);
                    break;
            }
        }
    }
}
