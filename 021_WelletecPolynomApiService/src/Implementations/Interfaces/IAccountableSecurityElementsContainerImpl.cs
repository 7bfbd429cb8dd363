using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAccountableSecurityElementsContainer.
/// </summary>
internal interface IAccountableSecurityElementsContainerImpl : IApiObjectImpl
{
    IAccountableSecurityElementsContainer AccountableSecurityElementsContainer { get; }
}
