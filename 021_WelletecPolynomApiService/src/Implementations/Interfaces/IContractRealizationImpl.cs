using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IContractRealization.
/// </summary>
internal interface IContractRealizationImpl : IApiObjectImpl
{
    IContractRealization ContractRealization { get; }
}
