/*
 * Presents a wrapped restricted-list role entry through the API's index-based object access.
 * GetValue reads the Value flag and the Role and RestrictedList references, while SetValue writes
 * only Value. ProcessPropertyChangedEvent maps the wrapped object's property names to queued
 * metadata events. Each override asks ModelObjectImpl first and handles only the indices the base
 * did not claim. References are returned as API object data from ObjectManager rather than as
 * wrapped objects.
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
    /// <see cref="IRestrictedListRole"/> implementation.
    /// </summary>
    internal sealed class RestrictedListRoleImpl : ModelObjectImpl, IRestrictedListRoleImpl
    {
        internal RestrictedListRoleImpl(
            ObjectManager objectManager,
            IRestrictedListRole fullMdmRestrictedListRole)
            : base(objectManager, Meta.RestrictedListRole, fullMdmRestrictedListRole, true)
        {
            RestrictedListRole = fullMdmRestrictedListRole;
        }

        public IRestrictedListRole RestrictedListRole { get; }

        /// <inheritdoc cref="ModelObjectImpl.ExecuteOperation"/>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // No operations are defined for this type beyond the base, so any index the base does
            // not handle yields false.
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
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

            if (Meta.RestrictedListRole.Value.Match(index))
            {
                value = RestrictedListRole.Value;
                return true;
            }

            if (Meta.RestrictedListRole.Role.Match(index))
            {
                // ObjectManager converts the Role reference into API object data instead of
                // exposing the wrapped role.
                value = ObjectManager.GetApiObjectData(RestrictedListRole.Role);
                return true;
            }

            if (Meta.RestrictedListRole.RestrictedList.Match(index))
            {
                value = ObjectManager.GetApiObjectData(RestrictedListRole.RestrictedList);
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

            if (Meta.RestrictedListRole.Value.Match(index))
            {
                var currentValue = RestrictedListRole.Value;
                // Unboxing throws for a null or non-bool value before the wrapped object is
                // touched.
                var newValue = (bool)value;

                // Writing the current value, such as false over false, makes no assignment but
                // still reports the member as handled.
                if (currentValue != newValue)
                {
                    RestrictedListRole.Value = newValue;
                }

                return true;
            }

            // Role and RestrictedList indices reach here and return false, so they are read-only
            // through this path.
            return false;
        }

        /// <inheritdoc cref="ModelObjectImpl.ProcessPropertyChangedEvent"/>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Each listed property name is translated to the matching metadata member; other names
            // get only the base handling.
            switch (propertyName)
            {
                case nameof(IRestrictedListRole.Value):
                    EnqueuePropertyEvent(Meta.RestrictedListRole.Value);
                    break;

                case nameof(IRestrictedListRole.Role):
                    EnqueuePropertyEvent(Meta.RestrictedListRole.Role);
                    break;

                case nameof(IRestrictedListRole.RestrictedList):
                    EnqueuePropertyEvent(Meta.RestrictedListRole.RestrictedList);
                    break;
            }
        }
    }
}
