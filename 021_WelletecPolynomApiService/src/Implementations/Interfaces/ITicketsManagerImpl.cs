/*
 * Extends INumeratorOwnerImpl rather than IObjectImpl directly, and exposes an ITicketsManager
 * instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
    internal interface ITicketsManagerImpl:
		INumeratorOwnerImpl
    {
        ITicketsManager TicketsManager { get; }
    }
}
