/*
 * Exposes a wrapped IStructureSecurity object through the API's index-based member model. Each
 * override first gives the base ModelObjectImpl a chance and returns true if the base handled the
 * index. Otherwise it matches the index against Meta.StructureSecurity entries, and returns false
 * if none match. Operations take a concept parameter and add or remove security for it, two
 * collections wrap the Rights and SecurityConcepts lists, and getters expose two permission flags
 * and the structure item. Wrapper property-change notifications are translated into queued API
 * property events.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Collections;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class StructureSecurityImpl : ModelObjectImpl, IStructureSecurityImpl
    {
        /// <summary>
        /// Lets the caller pass its own ApiObjectMeta instead of Meta.StructureSecurity; both
        /// constructors keep the same wrapped object in StructureSecurity.
        /// </summary>
        internal StructureSecurityImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IStructureSecurity fullMdmStructureSecurity) : base(objectManager, apiObjectMeta, fullMdmStructureSecurity, true)
        {
            StructureSecurity = fullMdmStructureSecurity;
        }

        internal StructureSecurityImpl(ObjectManager objectManager, IStructureSecurity fullMdmStructureSecurity) : base(objectManager, Meta.StructureSecurity, fullMdmStructureSecurity, true)
        {
            StructureSecurity = fullMdmStructureSecurity;
        }

        public IStructureSecurity StructureSecurity { get; }

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            // Parameter 0 is resolved to a concept implementation. EnsureValidOrNull accepts null,
            // so a null concept is passed on to AddSecurityFor. The wrapper object that call
            // returns is converted to ApiObjectData before being returned as the result.
            if (Meta.StructureSecurity.AddSecurityForByConcept.Match(index))
            {
                IConceptImpl conceptImpl = operationImpl.GetParamImpl<IConceptImpl>(0);
                conceptImpl.EnsureValidOrNull(nameof(conceptImpl));
                IConcept concept = conceptImpl?.Concept;
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(StructureSecurity.AddSecurityFor(concept)));
            }
            if (Meta.StructureSecurity.RemoveSecurityForByConcept.Match(index))
            {
                IConceptImpl conceptImpl = operationImpl.GetParamImpl<IConceptImpl>(0);
                conceptImpl.EnsureValidOrNull(nameof(conceptImpl));
                IConcept concept = conceptImpl?.Concept;
                // Removal has no result, so the operation completes through ReturnVoid rather than
                // ReturnResult.
                StructureSecurity.RemoveSecurityFor(concept);
                return operationImpl.ReturnVoid();
            }

            return false;
        }

        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;

            // A new CollectionImpl is built over the wrapped list on every request, and the method
            // reports success through IsAlive() of that new instance.
            if (Meta.StructureSecurity.Rights.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, StructureSecurity.Rights, collectionId).IsAlive();

            if (Meta.StructureSecurity.SecurityConcepts.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, StructureSecurity.SecurityConcepts, collectionId).IsAlive();

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.StructureSecurity.CurrentUserCanEditSecuritySettings.Match(index))
            {
                value = StructureSecurity.CurrentUserCanEditSecuritySettings;
                return true;
            }
            if (Meta.StructureSecurity.CurrentUserCanCreateAndDeleteChildItems.Match(index))
            {
                value = StructureSecurity.CurrentUserCanCreateAndDeleteChildItems;
                return true;
            }
            if (Meta.StructureSecurity.StructureItem.Match(index))
            {
                // Object-valued properties are converted to ApiObjectData, while the two
                // permission flags above are returned as plain values.
                value = ObjectManager.GetApiObjectData(StructureSecurity.StructureItem);
                return true;
            }

            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            // No property is writable at this level, so only the base class can accept a write;
            // every other index returns false.
            if (base.SetValue(index, value))
                return true;

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Each case maps the wrapper's property name to its metadata entry. Names other than
            // these three cause no event beyond what the base call enqueued.
            switch (propertyName)
            {
                case nameof(StructureSecurity.CurrentUserCanEditSecuritySettings):
                    EnqueuePropertyEvent(Meta.StructureSecurity.CurrentUserCanEditSecuritySettings);
                    return;
                case nameof(StructureSecurity.CurrentUserCanCreateAndDeleteChildItems):
                    EnqueuePropertyEvent(Meta.StructureSecurity.CurrentUserCanCreateAndDeleteChildItems);
                    return;
                case nameof(StructureSecurity.StructureItem):
                    EnqueuePropertyEvent(Meta.StructureSecurity.StructureItem);
                    return;
            }
        }
    }
}
