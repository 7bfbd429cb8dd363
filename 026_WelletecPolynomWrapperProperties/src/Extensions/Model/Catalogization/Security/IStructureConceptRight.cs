/*
 * Describes the right of one access subject on one concept within a structure security. It has
 * Read and ReadWrite flags with matching CanChange guards and a settable IsOverridden switch. It
 * links to the structure-level right and to the stored IStructureConceptRightStorable record, and
 * has hooks for a changed parent structure right and for signing derived items.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    public interface IStructureConceptRight : Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Common.Subscriptions.ISubscriber
    {
        /// <summary>
        /// CanChangeRead and CanChangeReadWrite are read-only companions of the settable Read and
        /// ReadWrite flags below.
        /// </summary>
        bool CanChangeRead { get; }

        bool CanChangeReadWrite { get; }

        bool IsOverridden { get; set; }

        bool IsOverriddenByReferenceAdministratorRight { get; }

        bool Read { get; set; }

        bool ReadWrite { get; set; }

        IStructureRight StructureRight { get; set; }

        IStructureConceptRightStorable StructureConceptRightStorable { get; set; }

        ISecurityAccessSubject Subject { get; }

        IStructureConceptSecurity Security { get; set; }

        void OnParentStructureRightChanged();

        void SignAllDerived();
    }
}
