using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBusinessProcessDisplayItemStored.
/// </summary>
internal interface IBusinessProcessDisplayItemStoredImpl : IApiObjectImpl
{
    IBusinessProcessDisplayItemStored BusinessProcessDisplayItemStored { get; }
}
