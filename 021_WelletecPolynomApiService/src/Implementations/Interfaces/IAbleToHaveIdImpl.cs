using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAbleToHaveId.
/// </summary>
internal interface IAbleToHaveIdImpl : IApiObjectImpl
{
    IAbleToHaveId AbleToHaveId { get; }
}
