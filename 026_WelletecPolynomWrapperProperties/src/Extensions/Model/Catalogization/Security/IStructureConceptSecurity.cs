/*
 * Describes the security of one concept inside a structure security. It holds two right
 * collections: the live IStructureConceptRight objects and the stored
 * IStructureConceptRightStorable records. It reaches the structure security both directly and
 * through a settable storable. Notification methods cover a changed structure right, a changed
 * concept right and a change to the concept's property sources.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    public interface IStructureConceptSecurity : IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, IAbleToDie, IInNeedToCompleteCreate
    {
        IStructureConceptSecurityData Data { get; }

        IModelCollection<IStructureConceptRight> Rights { get; }

        /// <summary>
        /// Concept is read-only, while SecurityConcept below is settable; both are typed as
        /// IConcept.
        /// </summary>
        IConcept Concept { get; }

        IModelCollection<IStructureConceptRightStorable> RightsStorable { get; }

        IConcept SecurityConcept { get; set; }

        IStructureSecurityStorable StructureSecurityStorable { get; set; }

        IStructureSecurity StructureSecurity { get; }

        void StructureRightChanged(IStructureRightStorable right);

        void ConceptOnPropertySourcesChanged();

        void ChangedRight(IStructureConceptRightStorable structureConceptRightStorable);

        /// <summary>
        /// Returns the new stored record, not a live IStructureConceptRight; removal is keyed by
        /// the same ISecurityAccessSubject.
        /// </summary>
        IStructureConceptRightStorable AddRight(ISecurityAccessSubject subject);

        void RemoveRight(ISecurityAccessSubject subject);
    }
}
