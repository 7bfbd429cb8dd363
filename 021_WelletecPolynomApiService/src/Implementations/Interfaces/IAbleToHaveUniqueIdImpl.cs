using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAbleToHaveUniqueId.
/// </summary>
internal interface IAbleToHaveUniqueIdImpl : IApiObjectImpl
{
    IAbleToHaveUniqueId AbleToHaveUniqueId { get; }
}
