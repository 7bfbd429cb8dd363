/*
 * Holds the security elements its owner is accountable for, as a storable publisher whose rights
 * can be calculated. The elements are exposed both unordered and ordered, alongside all users. The
 * Can methods let a caller test an add or remove before calling AddSecurityElement or
 * RemoveSecurityElement, which return bool.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

using ISecurityElement = Welletec.Polynom.Wrapper.Security.Extensions.Model.ISecurityElement;
using IUser = Welletec.Polynom.Wrapper.Security.Extensions.Model.IUser;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess
{
    public interface IAccountableSecurityElementsContainer: IStoreablePublisher, IObjectWithCalculatableRight
    {
        IAccountableSecurityElementsContainerOwner AccountableSecurityElementsContainerOwner { get; }

        /// <summary>
        /// Same elements as SecurityElements, exposed without an ordering.
        /// </summary>
        IModelCollection<ISecurityElement> SecurityElementsUnordered { get; }
        IModelCollection<ISecurityElement> SecurityElements { get; }
        IModelCollection<IUser> AllUsers { get; }

        bool IsReadOnly { get; }

        bool AddSecurityElement(ISecurityElement securityElement);

        bool RemoveSecurityElement(ISecurityElement securityElement);

        bool CanAddSecurityElement(ISecurityElement securityElement);

        bool CanRemoveSecurityElement(ISecurityElement securityElement);
    }
}
