using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAbleToHaveIcon.
/// </summary>
internal interface IAbleToHaveIconImpl : IApiObjectImpl
{
    IAbleToHaveIcon AbleToHaveIcon { get; }
}
