/*
 * Describes the live security of a structure item. It ties together stored rights, live rights,
 * concept securities and the reference security, plus a parent security and child securities that
 * form a tree. Most methods are notifications named after what changed: a right, a concept right,
 * a reference right, an ancestor structure right or the item's parent. Two recalculation calls are
 * offered, one with hierarchy and one without. It creates and deletes concept securities per
 * IConcept and reports what the current user may do.
 */
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    public interface IStructureSecurity : IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
    {
        /// <summary>
        /// Holds IStructureRightStorable records, while Rights below holds the live IStructureRight
        /// objects; both are model collections.
        /// </summary>
        IModelCollection<IStructureRightStorable> RightsStorable { get; }

        IStructureSecurity ParentSecurity { get; }

        IEnumerable<IStructureSecurity> ChildrenSecurities { get; }

        IModelCollection<IStructureRight> Rights { get; }

        IModelCollection<IStructureConceptSecurity> SecurityConcepts { get; }

        IStructureSecurityStorable RealSecurityStorable { get; }

        IStructureItemWithSecurity StructureItem { get; set; }

        IReferenceSecurity ReferenceSecurity { get; }

        bool CurrentUserCanCreateAndDeleteChildItems { get; }

        bool CurrentUserCanEditSecuritySettings { get; }

        void RecalculateAllRights();

        void AddedRight(IStructureRightStorable securitableCatalogNodeRight);

        void ChangedRight(IStructureRightStorable changedRight);

        void AddedOrChangedConceptRight();

        void RemovedConceptRight();

        /// <summary>
        /// Returns the stored record it adds, not a live IStructureRight.
        /// </summary>
        IStructureRightStorable AddRight(ISecurityAccessSubject securitySubject);

        void RemoveRight(ISecurityAccessSubject subject);

        void AddedReferenceRight(IReferenceRight right);

        /// <summary>
        /// Unlike AddedReferenceRight, this notification takes no argument;
        /// RemovedAncestorStructureRight likewise has none, while AddedAncestorStructureRight takes
        /// the right.
        /// </summary>
        void RemovedReferenceRight();

        void RemovedAncestorStructureRight();

        void AddedAncestorStructureRight(IStructureRightStorable right);

        void OnSecuritableItemParentChanged();

        void RecalculateAllRightsWithHierarchy();

        /// <summary>
        /// Creation returns the new IStructureConceptSecurity, while deletion is keyed by the same
        /// IConcept and returns nothing.
        /// </summary>
        IStructureConceptSecurity CreateConceptSecurity(IConcept concept);

        void DeleteConceptSecurity(IConcept concept);

        void SignAllDerived();
    }
}
