/*
 * Describes the persisted security record of a structure item. It holds the stored rights and
 * concept securities and links to the item and to its live IStructureSecurity. A parent right can
 * be looked up from a given right or from an access subject, and subscribing to a role's parent
 * right returns the involved publishers. Concept securities follow an ensure, get and remove trio
 * keyed by IConcept.
 */
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    public interface IStructureSecurityStorable : IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, IAbleToDie, IDeleteable
    {
        IStructureSecurityData Data { get; }

        IStructureItemWithSecurity SecurityObject { get; }

        IModelCollection<IStructureConceptSecurity> ConceptSecurityData { get; }

        IStructureSecurity StructureSecurity { get; }

        IModelCollection<IStructureRightStorable> Rights { get; }

        IModelCollection<IConcept> SecurityConcept { get; }

        IStructureRightStorable GetParentRightByRight(IStructureRightStorable structureRightStorable);

        IStructureRightStorable GetParentRightBySecuritySubject(ISecurityAccessSubject subject);

        /// <summary>
        /// Takes an IRole, while the two parent-right lookups above take a right or an
        /// ISecurityAccessSubject.
        /// </summary>
        IList<Welletec.Polynom.Common.Subscriptions.IPublisher> SubscribeParentRightInnerBySecuritySubject(IRole structureRightSubject);

        IStructureRightStorable AddRight(ISecurityAccessSubject subject);

        void RemoveRight(ISecurityAccessSubject subject);

        /// <summary>
        /// EnsureRoleSecurityConcept and GetRoleSecurityConcept return an
        /// IStructureConceptSecurity, and RemoveRoleSecurityConcept reports its outcome as a bool;
        /// IConcept has the matching trio keyed by IStructureSecurityStorable.
        /// </summary>
        IStructureConceptSecurity EnsureRoleSecurityConcept(IConcept obj);

        IStructureConceptSecurity GetRoleSecurityConcept(IConcept obj);

        bool RemoveRoleSecurityConcept(IConcept obj);
    }
}
