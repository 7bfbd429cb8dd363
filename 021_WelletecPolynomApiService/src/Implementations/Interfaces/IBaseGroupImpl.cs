using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBaseGroup.
/// </summary>
internal interface IBaseGroupImpl : ILocateableApiObjectImpl
{
    IBaseGroup BaseGroup { get; }
}
