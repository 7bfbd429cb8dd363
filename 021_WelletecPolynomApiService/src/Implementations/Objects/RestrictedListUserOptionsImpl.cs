/*
 * Exposes a wrapped set of restricted-list user options to the API's index-based access. Two
 * boolean flags can be read and written by metadata index. A member collection of
 * per-restricted-list user options can be opened under a caller-supplied identifier. Every
 * override delegates to ModelObjectImpl first, handles only the indices the base leaves unclaimed,
 * and returns false for anything unknown. Changes reported by the wrapped object under the two
 * flag names become queued metadata property events, while collection contents are served by
 * CollectionImpl.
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
    /// <see cref="IRestrictedListUserOptions"/> implementation.
    /// </summary>
    internal sealed class RestrictedListUserOptionsImpl : ModelObjectImpl, IRestrictedListUserOptionsImpl
    {
        internal RestrictedListUserOptionsImpl(
            ObjectManager objectManager,
            IRestrictedListUserOptions fullMdmRestrictedListUserOptions)
            : base(objectManager, Meta.RestrictedListUserOptions, fullMdmRestrictedListUserOptions, true)
        {
            // The wrapped options object is given to the base together with its metadata
            // descriptor and kept here as a typed reference for member access.
            RestrictedListUserOptions = fullMdmRestrictedListUserOptions;
        }

        public IRestrictedListUserOptions RestrictedListUserOptions { get; }

        /// <inheritdoc cref="ModelObjectImpl.ExecuteOperation"/>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // This type adds no operations, so the result is exactly the base's result.
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc cref="ModelObjectImpl.GetMemberCollection"/>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            if (Meta.RestrictedListUserOptions.UserOptionsForRestrictedLists.Match(index))
            {
                // A new collection object is created on each request over the wrapped
                // UserOptionsForRestrictedLists and tied to collectionId. Whether it is alive
                // after creation is returned as the outcome.
                return new CollectionImpl(
                    ObjectManager,
                    ObjectManager.PropertiesModelRegistry,
                    this,
                    RestrictedListUserOptions.UserOptionsForRestrictedLists,
                    collectionId).IsAlive();
            }

            return false;
        }

        /// <inheritdoc cref="ModelObjectImpl.GetValue"/>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // Neither this getter nor the setter below relates the two flags to each other; each
            // flag is read and written on its own.
            if (Meta.RestrictedListUserOptions.IsSuitableForAllRestrictedLists.Match(index))
            {
                value = RestrictedListUserOptions.IsSuitableForAllRestrictedLists;
                return true;
            }

            if (Meta.RestrictedListUserOptions.IsWithoutAllRestrictedLists.Match(index))
            {
                value = RestrictedListUserOptions.IsWithoutAllRestrictedLists;
                return true;
            }

            return false;
        }

        /// <inheritdoc cref="ModelObjectImpl.SetValue"/>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.RestrictedListUserOptions.IsSuitableForAllRestrictedLists.Match(index))
            {
                var currentValue = RestrictedListUserOptions.IsSuitableForAllRestrictedLists;
                // Unboxing throws for a null or non-bool value.
                var newValue = (bool)value;

                // An unchanged flag, such as true set over true, is not written back, yet the
                // index still counts as handled.
                if (currentValue != newValue)
                {
                    RestrictedListUserOptions.IsSuitableForAllRestrictedLists = newValue;
                }

                return true;
            }

            if (Meta.RestrictedListUserOptions.IsWithoutAllRestrictedLists.Match(index))
            {
                var currentValue = RestrictedListUserOptions.IsWithoutAllRestrictedLists;
                var newValue = (bool)value;

                if (currentValue != newValue)
                {
                    RestrictedListUserOptions.IsWithoutAllRestrictedLists = newValue;
                }

                return true;
            }

            // The collection member's index is not settable and also returns false here.
            return false;
        }

        /// <inheritdoc cref="ModelObjectImpl.ProcessPropertyChangedEvent"/>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Only the two flag names are mapped; any other property name queues no event from
            // this switch.
            switch (propertyName)
            {
                case nameof(IRestrictedListUserOptions.IsSuitableForAllRestrictedLists):
                    EnqueuePropertyEvent(Meta.RestrictedListUserOptions.IsSuitableForAllRestrictedLists);
                    break;

                case nameof(IRestrictedListUserOptions.IsWithoutAllRestrictedLists):
                    EnqueuePropertyEvent(Meta.RestrictedListUserOptions.IsWithoutAllRestrictedLists);
                    break;
            }
        }
    }
}
