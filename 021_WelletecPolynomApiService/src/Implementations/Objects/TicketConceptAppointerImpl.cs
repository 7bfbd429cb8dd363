/*
 * Adapts a wrapped ticket concept appointer to the API. Byte-indexed requests for operations,
 * member collections and property values are routed to the wrapped object, and property-changed
 * notifications are turned back into queued API property events. Every override defers to the base
 * class first and only then checks the concept-appointer and id metadata, so base members take
 * precedence. Concept parameters are unwrapped from their API objects before each call, and
 * returned model objects are converted with GetApiObjectData. IsReverseOrder is the one property
 * this class writes.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Service.Implementations.Collections;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

    internal class TicketConceptAppointerImpl : ModelObjectImpl, ITicketConceptAppointerImpl
    {
        /// <summary>
        /// Metadata is fixed to Meta.TicketConceptAppointer. The wrapped appointer is stored once
        /// and reused through the interface-typed views below.
        /// </summary>
        internal TicketConceptAppointerImpl(ObjectManager objectManager, ITicketConceptAppointer fullMdmTicketConceptAppointer)
            : base(objectManager, Meta.TicketConceptAppointer, fullMdmTicketConceptAppointer, internallyGeneratedId: true)
        {
            TicketConceptAppointer = fullMdmTicketConceptAppointer;
        }

        public ITicketConceptAppointer TicketConceptAppointer { get; }

        /// <summary>
        /// Both views return the same wrapped object. The implicit conversion compiles because
        /// ITicketConceptAppointer is assignable to IAbleToHaveId and IConceptAppointer, so no
        /// adapter object is created.
        /// </summary>
        public IAbleToHaveId AbleToHaveId => TicketConceptAppointer;

        public IConceptAppointer ConceptAppointer => TicketConceptAppointer;

        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer ModelConceptAppointer { get; }

        /// <summary>
        /// Operations are matched against IntfConceptAppointer metadata and called on the
        /// ConceptAppointer view of the wrapped object.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            if (Meta.IntfConceptAppointer.AddAppointedConceptByConcept.Match(index))
            {
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                // The ?. on the next line lets a null parameter 0 reach the wrapped call as a null
                // concept.
                conceptImpl.EnsureValidOrNull("conceptImpl");
                var concept = conceptImpl?.Concept;
                // AddAppointedConcept yields a model object, which is converted to API object
                // data. The two remove calls below return their result without that conversion.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ConceptAppointer.AddAppointedConcept(concept)));
            }

            if (Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept.Match(index))
            {
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValidOrNull("conceptImpl");
                var concept = conceptImpl?.Concept;
                return operationImpl.ReturnResult(ConceptAppointer.RemoveAppointedConcept(concept));
            }

            if (Meta.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept.Match(index))
            {
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValidOrNull("conceptImpl");
                var concept = conceptImpl?.Concept;
                return operationImpl.ReturnResult(ConceptAppointer.RemoveConceptAndItsOwnRealizations(concept));
            }

            if (Meta.IntfConceptAppointer.GetAppointedConceptByConcept.Match(index))
            {
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValidOrNull("conceptImpl");
                var concept = conceptImpl?.Concept;
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ConceptAppointer.GetAppointedConcept(concept)));
            }

            // This is the only operation whose parameter is an appointed concept rather than a
            // concept; it is unwrapped through AppointedConcept.
            if (Meta.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept.Match(index))
            {
                var appointedConceptImpl = operationImpl.GetParamImpl<AppointedConceptImpl>(0);
                appointedConceptImpl.EnsureValidOrNull("appointedConceptImpl");
                var appointedConcept = appointedConceptImpl?.AppointedConcept;
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ConceptAppointer.GetOverlappedAppointedConcept(appointedConcept)));
            }

            return false;
        }

        /// <summary>
        /// Each of the five collection members gets a fresh CollectionImpl over the matching
        /// wrapped sequence. All of them share PropertiesModelRegistry and receive this object and
        /// the given collectionId.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            if (Meta.IntfConceptAppointer.AppointedConcepts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TicketConceptAppointer.AppointedConcepts, collectionId).IsAlive();
            }

            if (Meta.IntfConceptAppointer.AllAppointedConcepts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TicketConceptAppointer.AllAppointedConcepts, collectionId).IsAlive();
            }

            if (Meta.IntfConceptAppointer.EffectiveAppointedConcepts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TicketConceptAppointer.EffectiveAppointedConcepts, collectionId).IsAlive();
            }

            if (Meta.IntfConceptAppointer.SubAppointers.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TicketConceptAppointer.SubAppointers, collectionId).IsAlive();
            }

            if (Meta.IntfConceptAppointer.Concepts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TicketConceptAppointer.Concepts, collectionId).IsAlive();
            }
            return false;
        }

        /// <summary>
        /// Property members use the two-argument Match, which is given Meta.TicketConceptAppointer
        /// along with index, while collections and operations use the one-argument form.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.IntfConceptAppointer.SuperAppointer.Match(Meta.TicketConceptAppointer, index))
            {
                // SuperAppointer is a model object and goes through GetApiObjectData;
                // IsReverseOrder and Id are returned as they are.
                value = ObjectManager.GetApiObjectData(TicketConceptAppointer.SuperAppointer);
                return true;
            }

            if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.TicketConceptAppointer, index))
            {
                value = TicketConceptAppointer.IsReverseOrder;
                return true;
            }

            if (Meta.IntfAbleToHaveId.Id.Match(Meta.TicketConceptAppointer, index))
            {
                value = TicketConceptAppointer.Id;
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

            // Only IsReverseOrder is settable. A set on SuperAppointer or Id finds no branch here
            // and returns false unless the base handles it.
            if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.TicketConceptAppointer, index))
            {
                var oldValue = TicketConceptAppointer.IsReverseOrder;
                // Unboxing requires a boxed bool: a null value throws NullReferenceException, and
                // any other type throws InvalidCastException.
                var newValue = (bool)value;
                // The wrapped property is written only when the value differs, so setting true on
                // an appointer already at true leaves it untouched. The call still returns true as
                // handled.
                if (oldValue != newValue)
                {
                    TicketConceptAppointer.IsReverseOrder = newValue;
                }
                return true;
            }
            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // The base processes the change first. Names are then compared case-sensitively, and
            // any name other than the three below adds no event here.
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case "SuperAppointer":
                    // Each event is queued with this type's metadata plus the interface member,
                    // the same pair GetValue uses to read that property.
                    EnqueuePropertyEvent(Meta.TicketConceptAppointer, Meta.IntfConceptAppointer.SuperAppointer);
                    break;
                case "IsReverseOrder":
                    EnqueuePropertyEvent(Meta.TicketConceptAppointer, Meta.IntfConceptAppointer.IsReverseOrder);
                    break;
                case "Id":
                    EnqueuePropertyEvent(Meta.TicketConceptAppointer, Meta.IntfAbleToHaveId.Id);
                    break;
            }
        }
    }
}
