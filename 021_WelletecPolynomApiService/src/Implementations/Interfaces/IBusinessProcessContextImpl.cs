using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBusinessProcessContext.
/// </summary>
internal interface IBusinessProcessContextImpl : IApiObjectImpl
{
    IBusinessProcessContext BusinessProcessContext { get; }
}
