/*
 * Describes the persisted form of a concept right. It holds Read and ReadWrite flags for one role
 * within one IStructureConceptSecurity, and it can be deleted.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    public interface IStructureConceptRightStorable : IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, IAbleToDie, IDeleteable
    {
        /// <summary>
        /// Two settable hash values of different widths are stored side by side: a Guid and an int.
        /// </summary>
        Guid BigHash { get; set; }

        int Hash { get; set; }

        bool Read { get; set; }

        bool ReadWrite { get; set; }

        IStructureConceptSecurity Security { get; set; }

        IRole Subject { get; set; }
    }
}
