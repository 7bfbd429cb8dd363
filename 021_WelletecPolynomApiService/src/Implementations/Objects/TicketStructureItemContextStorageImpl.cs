/*
 * Exposes a wrapped ticket structure item context storage to the API layer by turning numeric
 * member indexes from the metadata into calls on the wrapped object. Each override first lets the
 * base class try, then matches the index against this type's own members and against the members
 * it takes on from the concept appointer, security container owner and id interfaces, and returns
 * false when nothing matches. Object-valued results pass through ObjectManager.GetApiObjectData
 * before they leave, while booleans and ids go out unchanged. Property-change notifications from
 * the wrapped object travel the other way: they are mapped back to metadata members and queued as
 * API property events.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// The one wrapped object serves as storage, concept appointer, container owner and id holder;
    /// the interface properties below are reference views of that same object, not separate
    /// objects.
    /// </summary>
    internal class TicketStructureItemContextStorageImpl : ModelObjectImpl, ITicketStructureItemContextStorageImpl
    {
        #region internal
        /// <summary>
        /// The wrapped storage is passed to the base class and also kept in the typed property
        /// below, so the handlers here can reach its specific members without casting.
        /// </summary>
        internal TicketStructureItemContextStorageImpl(ObjectManager objectManager, ITicketStructureItemContextStorage fullMdmTicketStructureItemContextStorage) : base(objectManager, Meta.TicketStructureItemContextStorage, fullMdmTicketStructureItemContextStorage, true)
        {
            TicketStructureItemContextStorage = fullMdmTicketStructureItemContextStorage;
        }
        #endregion

        #region ITicketStructureItemContextStorageImpl
        public ITicketStructureItemContextStorage TicketStructureItemContextStorage { get; }
        #endregion

        #region IAbleToHaveIdImpl
        /// <summary>
        /// Explicit cast to the API interface: the wrapped storage must also implement
        /// IAbleToHaveId, otherwise reading this property throws InvalidCastException.
        /// </summary>
        public IAbleToHaveId AbleToHaveId { get { return (Welletec.Polynom.Api.IAbleToHaveId)TicketStructureItemContextStorage; } }
        #endregion

        #region IAccountableSecurityElementsContainerOwnerImpl
        public IAccountableSecurityElementsContainerOwner AccountableSecurityElementsContainerOwner { get { return TicketStructureItemContextStorage; } }
        #endregion

        #region IConceptAppointerImpl
        /// <summary>
        /// Same explicit-cast rule as AbleToHaveId; every concept appointer operation, collection
        /// and property below goes through this view.
        /// </summary>
        public IConceptAppointer ConceptAppointer { get { return (Welletec.Polynom.Api.IConceptAppointer)TicketStructureItemContextStorage; } }

        public Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer ModelConceptAppointer { get; }
        #endregion

        #region ModelObjectImpl
        /// <summary>
        /// Dispatches a synchronous operation by its index. The checks run in order, and the first
        /// member that matches handles the call and returns whatever ReturnResult yields; false
        /// means neither the base class nor this class knows the index.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            if (Meta.TicketStructureItemContextStorage.CreateApprovementStageByName.Match(index))
            {
                // The stage name is the first parameter, and the new stage is returned as API
                // object data.
                string name = operationImpl.GetParam<string>(0);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TicketStructureItemContextStorage.CreateApprovementStage(name)));
            }

            if (Meta.IntfConceptAppointer.AddAppointedConceptByConcept.Match(index))
            {
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);

                // After EnsureValidOrNull, a null concept parameter reaches the wrapped appointer
                // as null through ?. instead of being dereferenced here.
                conceptImpl.EnsureValidOrNull(nameof(conceptImpl));

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ConceptAppointer.AddAppointedConcept(conceptImpl?.Concept)));
            }

            if (Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept.Match(index))
            {
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);

                conceptImpl.EnsureValidOrNull(nameof(conceptImpl));

                // Unlike the neighbouring cases, the result of the removal is returned as-is,
                // without conversion through GetApiObjectData.
                return operationImpl.ReturnResult(ConceptAppointer.RemoveAppointedConcept(conceptImpl?.Concept));
            }

            if (Meta.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept.Match(index))
            {
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);

                conceptImpl.EnsureValidOrNull(nameof(conceptImpl));

                return operationImpl.ReturnResult(ConceptAppointer.RemoveConceptAndItsOwnRealizations(conceptImpl?.Concept));
            }

            if (Meta.IntfConceptAppointer.GetAppointedConceptByConcept.Match(index))
            {
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);

                conceptImpl.EnsureValidOrNull(nameof(conceptImpl));

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ConceptAppointer.GetAppointedConcept(conceptImpl?.Concept)));
            }

            if (Meta.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept.Match(index))
            {
                // This case takes an appointed concept rather than a concept, so the parameter is
                // unwrapped through AppointedConceptImpl.
                var appointedConceptImpl = operationImpl.GetParamImpl<AppointedConceptImpl>(0);

                appointedConceptImpl.EnsureValidOrNull(nameof(appointedConceptImpl));

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ConceptAppointer.GetOverlappedAppointedConcept(appointedConceptImpl?.AppointedConcept)));
            }

            return false;
        }

        /// <summary>
        /// Builds a view for a collection member. Each match wraps the matching collection of the
        /// wrapped object in a new CollectionImpl that is bound to collectionId and owned by this
        /// object, and the method returns that view's IsAlive() value rather than a plain true.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;

            if (Meta.TicketStructureItemContextStorage.ApprovementStages.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TicketStructureItemContextStorage.ApprovementStages, collectionId).IsAlive();

            if (Meta.IntfConceptAppointer.AppointedConcepts.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ConceptAppointer.AppointedConcepts, collectionId).IsAlive();

            if (Meta.IntfConceptAppointer.AllAppointedConcepts.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ConceptAppointer.AllAppointedConcepts, collectionId).IsAlive();

            if (Meta.IntfConceptAppointer.EffectiveAppointedConcepts.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ConceptAppointer.EffectiveAppointedConcepts, collectionId).IsAlive();

            if (Meta.IntfConceptAppointer.Concepts.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ConceptAppointer.Concepts, collectionId).IsAlive();

            if (Meta.IntfConceptAppointer.SubAppointers.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ConceptAppointer.SubAppointers, collectionId).IsAlive();

            return false;
        }

        /// <summary>
        /// Reads a property by index into value. Members declared on an interface are matched with
        /// the two-argument Match, which also takes this type's meta; the type's own members use
        /// the one-argument form.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.TicketStructureItemContextStorage.StructureItem.Match(index))
            {
                // References to other model objects go through GetApiObjectData, while booleans
                // such as IsRoot and IsOverriden are boxed directly.
                value = ObjectManager.GetApiObjectData(TicketStructureItemContextStorage.StructureItem);
                return true;
            }

            if (Meta.TicketStructureItemContextStorage.InheritedFrom.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TicketStructureItemContextStorage.InheritedFrom);
                return true;
            }

            if (Meta.TicketStructureItemContextStorage.IsRoot.Match(index))
            {
                value = TicketStructureItemContextStorage.IsRoot;
                return true;
            }

            if (Meta.TicketStructureItemContextStorage.IsOverriden.Match(index))
            {
                value = TicketStructureItemContextStorage.IsOverriden;
                return true;
            }

            if (Meta.IntfAccountableSecurityElementsContainerOwner.Container.Match(Meta.TicketStructureItemContextStorage, index))
            {
                // The container is read through the container owner view, not through the typed
                // storage property.
                value = ObjectManager.GetApiObjectData(AccountableSecurityElementsContainerOwner.Container);
                return true;
            }

            if (Meta.TicketStructureItemContextStorage.CanEditBusinessProcess.Match(index))
            {
                value = TicketStructureItemContextStorage.CanEditBusinessProcess;
                return true;
            }

            if (Meta.IntfConceptAppointer.SuperAppointer.Match(Meta.TicketStructureItemContextStorage, index))
            {
                value = ObjectManager.GetApiObjectData(ConceptAppointer.SuperAppointer);
                return true;
            }

            if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.TicketStructureItemContextStorage, index))
            {
                value = ConceptAppointer.IsReverseOrder;
                return true;
            }

            if (Meta.IntfAbleToHaveId.Id.Match(Meta.TicketStructureItemContextStorage, index))
            {
                // The id is read through the cast AbleToHaveId view, so it depends on the cast
                // rule described at that property.
                value = AbleToHaveId.Id;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles the three members that can be written here: IsOverriden, CanEditBusinessProcess
        /// and IsReverseOrder. Any other index, including read-only ones such as IsRoot, returns
        /// false unless the base class handles it.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.TicketStructureItemContextStorage.IsOverriden.Match(index))
            {
                bool currentValue = TicketStructureItemContextStorage.IsOverriden;

                // Unboxing needs a boxed bool: null throws NullReferenceException and any other
                // type throws InvalidCastException. The wrapped property is written only when the
                // value differs; for example, current false and new false leaves it untouched but
                // still returns true, so the index counts as handled.
                bool newValue = (bool)value;
                if (currentValue != newValue)
                {
                    TicketStructureItemContextStorage.IsOverriden = newValue;
                }

                return true;
            }

            if (Meta.TicketStructureItemContextStorage.CanEditBusinessProcess.Match(index))
            {
                bool currentValue = TicketStructureItemContextStorage.CanEditBusinessProcess;

                bool newValue = (bool)value;
                if (currentValue != newValue)
                {
                    TicketStructureItemContextStorage.CanEditBusinessProcess = newValue;
                }

                return true;
            }

            if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.TicketStructureItemContextStorage, index))
            {
                // IsReverseOrder is read and written through the concept appointer view.
                bool currentValue = ConceptAppointer.IsReverseOrder;

                bool newValue = (bool)value;
                if (currentValue != newValue)
                {
                    ConceptAppointer.IsReverseOrder = newValue;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns a property name raised by the wrapped object into a queued API property event.
        /// Names not listed add nothing beyond the base call.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case nameof(TicketStructureItemContextStorage.StructureItem):
                    EnqueuePropertyEvent(Meta.TicketStructureItemContextStorage.StructureItem);
                    break;

                case nameof(TicketStructureItemContextStorage.InheritedFrom):
                    EnqueuePropertyEvent(Meta.TicketStructureItemContextStorage.InheritedFrom);
                    break;

                case nameof(TicketStructureItemContextStorage.IsRoot):
                    EnqueuePropertyEvent(Meta.TicketStructureItemContextStorage.IsRoot);
                    break;

                case nameof(TicketStructureItemContextStorage.IsOverriden):
                    EnqueuePropertyEvent(Meta.TicketStructureItemContextStorage.IsOverriden);
                    break;

                case nameof(TicketStructureItemContextStorage.Container):
                    // Members declared on an interface are queued with both this type's meta and
                    // the interface member, the same pairing GetValue uses in its two-argument
                    // Match.
                    EnqueuePropertyEvent(Meta.TicketStructureItemContextStorage, Meta.IntfAccountableSecurityElementsContainerOwner.Container);
                    break;

                case nameof(TicketStructureItemContextStorage.CanEditBusinessProcess):
                    EnqueuePropertyEvent(Meta.TicketStructureItemContextStorage.CanEditBusinessProcess);
                    break;

                case nameof(TicketStructureItemContextStorage.SuperAppointer):
                    EnqueuePropertyEvent(Meta.TicketStructureItemContextStorage, Meta.IntfConceptAppointer.SuperAppointer);
                    break;

                case nameof(TicketStructureItemContextStorage.IsReverseOrder):
                    EnqueuePropertyEvent(Meta.TicketStructureItemContextStorage, Meta.IntfConceptAppointer.IsReverseOrder);
                    break;

                case nameof(TicketStructureItemContextStorage.Id):
                    EnqueuePropertyEvent(Meta.TicketStructureItemContextStorage, Meta.IntfAbleToHaveId.Id);
                    break;
            }
        }
        #endregion
    }
}
