using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAbleToBeRecent.
/// </summary>
internal interface IAbleToBeRecentImpl : IApiObjectImpl
{
    IAbleToBeRecent AbleToBeRecent { get; }
}
