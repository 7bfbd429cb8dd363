/*
 * Stored form of the accountable container: a model object with container data and a collection of
 * security elements. The collection is changed through AddSecurityElement and
 * RemoveSecurityElement, both of which return bool.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using ISecurityElement = Welletec.Polynom.Wrapper.Security.Extensions.Model.ISecurityElement;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess
{
    public interface IAccountableSecurityElementsContainerStored: IModelObject
    {
        new IAccountableSecurityElementsContainerData Data { get; }

        IModelCollection<ISecurityElement> SecurityElements { get; }

        bool AddSecurityElement(ISecurityElement securityElement);

        bool RemoveSecurityElement(ISecurityElement securityElement);
    }
}
