using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAbleToHaveExternalId.
/// </summary>
internal interface IAbleToHaveExternalIdImpl : IApiObjectImpl
{
    IAbleToHaveExternalId AbleToHaveExternalId { get; }
}
