using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAccountableSecurityElementsContainerOwner.
/// </summary>
internal interface IAccountableSecurityElementsContainerOwnerImpl : IApiObjectImpl
{
    IAccountableSecurityElementsContainerOwner AccountableSecurityElementsContainerOwner { get; }
}
