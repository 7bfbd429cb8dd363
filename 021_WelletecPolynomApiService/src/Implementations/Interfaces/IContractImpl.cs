using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IContract.
/// </summary>
internal interface IContractImpl : IAbsoluteCodeableApiObjectImpl
{
    IContract Contract { get; }
}
