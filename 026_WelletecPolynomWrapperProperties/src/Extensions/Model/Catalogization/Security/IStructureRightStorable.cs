/*
 * Describes the persisted structure right for one role. It carries the same three flags and
 * CanChange guards as IStructureRight, plus data, two hash values and its owning
 * IStructureSecurityStorable. It also links up to a parent right and down to child rights, and can
 * return an IReferenceRight for a given IReferenceSecurity.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    public interface IStructureRightStorable : IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, IAbleToDie, IDeleteable
    {
        IStructureRightData Data { get; }

        Guid BigHash { get; set; }

        bool CanChangeCreatingDeleting { get; }

        bool CanChangeRead { get; }

        bool CanChangeReadWrite { get; }

        bool CreatingDeleting { get; set; }

        int Hash { get; set; }

        bool Read { get; set; }

        bool ReadWrite { get; set; }

        IStructureSecurityStorable SecurityStorable { get; set; }

        IRole Subject { get; set; }

        /// <summary>
        /// Child rights are exposed as an IList property, while the parent right is reached only
        /// through the GetParentRight method below.
        /// </summary>
        IList<IStructureRightStorable> ChildrenRights { get; }

        void ResetUniqueColumnsHash();

        IStructureRightStorable GetParentRight();

        IReferenceRight GetReferenceRight(IReferenceSecurity referenceSecurity);
    }
}
