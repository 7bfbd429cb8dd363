/*
 * Exposes a wrapped restricted-list/group-property-owner item to the API's index-based property
 * access. GetValue and SetValue turn a metadata member index into reads or writes on the wrapped
 * object. ProcessPropertyChangedEvent turns the wrapped object's property-name notifications into
 * queued metadata property events. Each override first lets ModelObjectImpl handle the index or
 * event, so members the base recognises take precedence. Only Value can be written here;
 * GroupPropertyOwner and RestrictedList are read-only and are returned as API object data produced
 * by ObjectManager.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Metadata.Base;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Service.Implementations.Collections;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Common;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

    /// <summary>
    /// <see cref="IRestrictedListGroupPropertyOwnerItem"/> implementation.
    /// </summary>
    internal sealed class RestrictedListGroupPropertyOwnerItemImpl : ModelObjectImpl, IRestrictedListGroupPropertyOwnerItemImpl
    {
        /// <summary>
        /// The wrapped object goes to the base together with its metadata descriptor. It is also
        /// kept in the typed property below, so members can be read without casting.
        /// </summary>
        internal RestrictedListGroupPropertyOwnerItemImpl(
            ObjectManager objectManager,
            IRestrictedListGroupPropertyOwnerItem fullMdmRestrictedListGroupPropertyOwnerItem)
            : base(objectManager, Meta.RestrictedListGroupPropertyOwnerItem, fullMdmRestrictedListGroupPropertyOwnerItem, true)
        {
            RestrictedListGroupPropertyOwnerItem = fullMdmRestrictedListGroupPropertyOwnerItem;
        }

        public IRestrictedListGroupPropertyOwnerItem RestrictedListGroupPropertyOwnerItem { get; }

        /// <inheritdoc cref="ModelObjectImpl.GetValue"/>
        protected override bool GetValue(byte index, out object value)
        {
            // A true result from the base means the index belongs to an inherited member. The base
            // has already filled value, and nothing below runs.
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.RestrictedListGroupPropertyOwnerItem.Value.Match(index))
            {
                value = RestrictedListGroupPropertyOwnerItem.Value;
                return true;
            }

            if (Meta.RestrictedListGroupPropertyOwnerItem.GroupPropertyOwner.Match(index))
            {
                // Object references are not handed out directly; ObjectManager converts the
                // wrapped owner into the API's object data form.
                value = ObjectManager.GetApiObjectData(RestrictedListGroupPropertyOwnerItem.GroupPropertyOwner);
                return true;
            }

            if (Meta.RestrictedListGroupPropertyOwnerItem.RestrictedList.Match(index))
            {
                value = ObjectManager.GetApiObjectData(RestrictedListGroupPropertyOwnerItem.RestrictedList);
                return true;
            }

            // False tells the caller that the index names no member of this type, leaving value as
            // the base set it.
            return false;
        }

        /// <inheritdoc cref="ModelObjectImpl.SetValue"/>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.RestrictedListGroupPropertyOwnerItem.Value.Match(index))
            {
                var currentValue = RestrictedListGroupPropertyOwnerItem.Value;
                // Unboxing throws if value is null or not a bool, so a caller sending the wrong
                // type fails here before the wrapped object is touched.
                var newValue = (bool)value;

                // The assignment is skipped when the flag already holds the value. For example,
                // setting true over true writes nothing but still returns true.
                if (currentValue != newValue)
                {
                    RestrictedListGroupPropertyOwnerItem.Value = newValue;
                }

                return true;
            }

            // Indices for GroupPropertyOwner and RestrictedList fall through to false, so those
            // members cannot be set this way.
            return false;
        }

        /// <inheritdoc cref="ModelObjectImpl.ProcessPropertyChangedEvent"/>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Names other than the three listed queue no event of this type's own; only the base
            // handling applies to them.
            switch (propertyName)
            {
                case nameof(IRestrictedListGroupPropertyOwnerItem.Value):
                    EnqueuePropertyEvent(Meta.RestrictedListGroupPropertyOwnerItem.Value);
                    break;

                case nameof(IRestrictedListGroupPropertyOwnerItem.GroupPropertyOwner):
                    EnqueuePropertyEvent(Meta.RestrictedListGroupPropertyOwnerItem.GroupPropertyOwner);
                    break;

                case nameof(IRestrictedListGroupPropertyOwnerItem.RestrictedList):
                    EnqueuePropertyEvent(Meta.RestrictedListGroupPropertyOwnerItem.RestrictedList);
                    break;
            }
        }
    }
}
