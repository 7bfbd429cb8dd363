using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAbleToHaveName.
/// </summary>
internal interface IAbleToHaveNameImpl : IApiObjectImpl
{
    IAbleToHaveName AbleToHaveName { get; }
}
