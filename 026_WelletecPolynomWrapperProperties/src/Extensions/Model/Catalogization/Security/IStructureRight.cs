/*
 * Describes the live right of one access subject on a structure node. It has Read, ReadWrite and
 * CreatingDeleting flags, each with a read-only CanChange guard. It wraps a stored
 * IStructureRightStorable through the settable RealRight, and it points back to its
 * IStructureSecurity.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    public interface IStructureRight : Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable
    {
        bool CanChangeCreatingDeleting { get; }

        bool CanChangeRead { get; }

        bool CanChangeReadWrite { get; }

        bool CreatingDeleting { get; set; }

        bool IsOverriddenByReferenceAdministratorRight { get; }

        bool Read { get; set; }

        bool ReadWrite { get; set; }

        IStructureRightStorable RealRight { get; set; }

        /// <summary>
        /// Read-only and typed as ISecurityAccessSubject, while the stored right keeps a settable
        /// IRole.
        /// </summary>
        ISecurityAccessSubject Subject { get; }

        IStructureSecurity Security { get; set; }

        void SignAllDerived();
    }


}
