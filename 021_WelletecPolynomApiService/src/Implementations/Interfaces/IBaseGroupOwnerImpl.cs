using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBaseGroupOwner.
/// </summary>
internal interface IBaseGroupOwnerImpl : IApiObjectImpl
{
    IBaseGroupOwner BaseGroupOwner { get; }
}
