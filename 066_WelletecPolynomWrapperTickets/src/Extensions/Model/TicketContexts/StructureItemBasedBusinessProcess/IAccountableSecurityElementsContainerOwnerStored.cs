/*
 * Stored counterpart of a container owner: a model object that declares Data with new to return
 * owner data, and links to a stored container.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess
{
    public interface IAccountableSecurityElementsContainerOwnerStored: IModelObject
    {

        new IAccountableSecurityElementsContainerOwnerData Data { get; }

        IAccountableSecurityElementsContainerStored Container { get; }
    }
}
