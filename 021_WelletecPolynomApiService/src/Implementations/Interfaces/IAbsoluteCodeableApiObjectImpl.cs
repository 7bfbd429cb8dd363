using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAbsoluteCodeableApiObject.
/// </summary>
internal interface IAbsoluteCodeableApiObjectImpl : IApiObjectImpl
{
    IAbsoluteCodeableApiObject AbsoluteCodeableApiObject { get; }
}
