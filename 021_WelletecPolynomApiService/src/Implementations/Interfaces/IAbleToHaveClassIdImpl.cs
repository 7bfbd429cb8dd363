using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAbleToHaveClassId.
/// </summary>
internal interface IAbleToHaveClassIdImpl : IApiObjectImpl
{
    IAbleToHaveClassId AbleToHaveClassId { get; }
}
