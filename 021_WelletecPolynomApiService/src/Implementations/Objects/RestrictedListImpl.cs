/*
 * Adapts a wrapped restricted list to the API's index-driven object model. Metadata member indices
 * are dispatched to property reads and writes, to operations (delete, adding and removing owners,
 * and a statistic query), and to member collections for role items and owners. Members inherited
 * from the name, description and code interfaces are matched and enqueued with two-argument forms
 * that pair the interface member with Meta.RestrictedList; the list's own members use the
 * single-argument forms. Every override consults ModelObjectImpl first, and a true result means
 * the index was handled. Property-change notifications from the wrapped list become queued
 * metadata events.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using System.Linq;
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
    /// <see cref="IRestrictedList"/> implementation.
    /// </summary>
    internal sealed class RestrictedListImpl : ModelObjectImpl, IRestrictedListImpl
    {
        internal RestrictedListImpl(
            ObjectManager objectManager,
            IRestrictedList fullMdmRestrictedList)
            : base(objectManager, Meta.RestrictedList, fullMdmRestrictedList, true)
        {
            // Kept as a typed reference; the interface-view properties below all return this same
            // object.
            RestrictedList = fullMdmRestrictedList;
        }

        public IRestrictedList RestrictedList { get; }

        /// <summary>
        /// Each view returns the same wrapped list seen through a different interface. No separate
        /// object is created, so all views share its state.
        /// </summary>
        public IAbleToHaveChangeableName AbleToHaveChangeableName
        {
            get { return RestrictedList; }
        }

        public IAbleToHaveDescription AbleToHaveDescription
        {
            get { return RestrictedList; }
        }

        public IAbleToHaveName AbleToHaveName
        {
            get { return RestrictedList; }
        }

        public ICodeableApiObject CodeableApiObject
        {
            get { return RestrictedList; }
        }

        public IDeleteableApiObject DeleteableApiObject
        {
            get { return RestrictedList; }
        }

        /// <inheritdoc cref="ModelObjectImpl.ExecuteOperation"/>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            // Delete is matched through the deleteable-object interface's metadata rather than
            // through Meta.RestrictedList.
            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                RestrictedList.Delete();
                return operationImpl.ReturnVoid();
            }

            if (Meta.RestrictedList.AddOwnerByOwner.Match(index))
            {
                // The first operation parameter is resolved to its implementation object. A null
                // parameter is allowed and reaches the wrapped list as null.
                var owner = operationImpl.GetParamImpl<IGroupPropertyOwnerImpl>(0);
                if (owner != null)
                {
                    // Validation runs only for a non-null owner. In that case the wrapped
                    // GroupPropertyOwner is passed on, not the implementation object.
                    owner.EnsureValidOrNull("owner");
                }

                RestrictedList.AddOwner(owner != null ? owner.GroupPropertyOwner : null);
                return operationImpl.ReturnVoid();
            }

            if (Meta.RestrictedList.RemoveOwnerByOwner.Match(index))
            {
                // Uses the same parameter handling as AddOwnerByOwner, with RemoveOwner as the
                // target.
                var owner = operationImpl.GetParamImpl<IGroupPropertyOwnerImpl>(0);
                if (owner != null)
                {
                    owner.EnsureValidOrNull("owner");
                }

                RestrictedList.RemoveOwner(owner != null ? owner.GroupPropertyOwner : null);
                return operationImpl.ReturnVoid();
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

            if (Meta.RestrictedList.RestrictedListRoleItems.Match(index))
            {
                // A new CollectionImpl is built over the wrapped role-item collection and tied to
                // the caller's collectionId. The result is whether that collection is alive after
                // construction.
                return new CollectionImpl(
                    ObjectManager,
                    ObjectManager.PropertiesModelRegistry,
                    this,
                    RestrictedList.RestrictedListRoleItems,
                    collectionId).IsAlive();
            }

            if (Meta.RestrictedList.Owners.Match(index))
            {
                return new CollectionImpl(
                    ObjectManager,
                    ObjectManager.PropertiesModelRegistry,
                    this,
                    RestrictedList.Owners,
                    collectionId).IsAlive();
            }

            // Unknown collection indices report false, so the caller can treat the member as
            // absent.
            return false;
        }

        /// <inheritdoc cref="ModelObjectImpl.GetValue"/>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // Name belongs to the changeable-name interface, so the index is matched against that
            // member as it appears on RestrictedList.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.RestrictedList, index))
            {
                value = RestrictedList.Name;
                return true;
            }

            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.RestrictedList, index))
            {
                value = RestrictedList.Description;
                return true;
            }

            if (Meta.IntfCodeableApiObject.Code.Match(Meta.RestrictedList, index))
            {
                value = RestrictedList.Code;
                return true;
            }

            if (Meta.RestrictedList.IsMandatory.Match(index))
            {
                value = RestrictedList.IsMandatory;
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

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.RestrictedList, index))
            {
                var currentValue = RestrictedList.Name;
                // A string cast accepts null, so Name, Description and Code can be set to null; a
                // value of any other non-string type throws.
                var newValue = (string)value;

                // String inequality compares content. Writing an equal string, such as "A" over
                // "A", skips the assignment yet still returns true.
                if (currentValue != newValue)
                {
                    RestrictedList.Name = newValue;
                }

                return true;
            }

            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.RestrictedList, index))
            {
                var currentValue = RestrictedList.Description;
                var newValue = (string)value;

                if (currentValue != newValue)
                {
                    RestrictedList.Description = newValue;
                }

                return true;
            }

            if (Meta.IntfCodeableApiObject.Code.Match(Meta.RestrictedList, index))
            {
                var currentValue = RestrictedList.Code;
                var newValue = (string)value;

                if (currentValue != newValue)
                {
                    RestrictedList.Code = newValue;
                }

                return true;
            }

            if (Meta.RestrictedList.IsMandatory.Match(index))
            {
                var currentValue = RestrictedList.IsMandatory;
                // Unboxing throws for a null or non-bool value.
                var newValue = (bool)value;

                if (currentValue != newValue)
                {
                    RestrictedList.IsMandatory = newValue;
                }

                return true;
            }

            return false;
        }

        /// <inheritdoc cref="ModelObjectImpl.ProcessPropertyChangedEvent"/>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Inherited members are enqueued together with the owning metadata type. Other
            // property names add nothing here beyond the base handling.
            switch (propertyName)
            {
                case nameof(IRestrictedList.Name):
                    EnqueuePropertyEvent(Meta.RestrictedList, Meta.IntfAbleToHaveChangeableName.Name);
                    break;

                case nameof(IRestrictedList.Description):
                    EnqueuePropertyEvent(Meta.RestrictedList, Meta.IntfAbleToHaveDescription.Description);
                    break;

                case nameof(IRestrictedList.Code):
                    EnqueuePropertyEvent(Meta.RestrictedList, Meta.IntfCodeableApiObject.Code);
                    break;

                case nameof(IRestrictedList.IsMandatory):
                    EnqueuePropertyEvent(Meta.RestrictedList.IsMandatory);
                    break;
            }
        }

        /// <inheritdoc cref="ModelObjectImpl.ExecuteOperationManualRealization"/>
        public override bool ExecuteOperationManualRealization(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Statistic is served through this manual-realization path rather than through
            // ExecuteOperation.
            if (base.ExecuteOperationManualRealization(operationImpl, index))
            {
                return true;
            }

            if (Meta.RestrictedList.Statistic.Match(index))
            {
                var statisticItems = RestrictedList.Statistic;

                // Each statistic item is converted to API object data, and the results are
                // collected into an array in the order of the wrapped sequence.
                return operationImpl.ReturnResult(statisticItems.Select(t => ObjectManager.GetApiObjectData(t)).ToArray());
            }

            return false;
        }
    }
}
