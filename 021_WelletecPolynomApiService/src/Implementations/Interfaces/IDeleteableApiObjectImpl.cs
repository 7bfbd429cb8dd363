using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IDeleteableApiObject.
/// </summary>
internal interface IDeleteableApiObjectImpl : IApiObjectImpl
{
    IDeleteableApiObject DeleteableApiObject { get; }
}
