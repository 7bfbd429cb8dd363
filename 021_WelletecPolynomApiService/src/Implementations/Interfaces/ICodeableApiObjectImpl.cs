using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process ICodeableApiObject.
/// </summary>
internal interface ICodeableApiObjectImpl : IApiObjectImpl
{
    ICodeableApiObject CodeableApiObject { get; }
}
