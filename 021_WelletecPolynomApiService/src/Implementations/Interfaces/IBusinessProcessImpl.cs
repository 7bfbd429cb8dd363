using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBusinessProcess.
/// </summary>
internal interface IBusinessProcessImpl : IApiObjectImpl
{
    IBusinessProcess BusinessProcess { get; }
}
