/*
 * Extends IObjectImpl with an ITicketMessagesOwner property; both ITicketImpl and
 * ITicketMessageImpl inherit this contract.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
    internal interface ITicketMessagesOwnerImpl:
        IObjectImpl
    {
        ITicketMessagesOwner TicketMessagesOwner { get; }
    }
}
