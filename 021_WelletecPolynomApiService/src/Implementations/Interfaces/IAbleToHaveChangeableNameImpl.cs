using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAbleToHaveChangeableName.
/// </summary>
internal interface IAbleToHaveChangeableNameImpl : IAbleToHaveNameImpl
{
    IAbleToHaveChangeableName AbleToHaveChangeableName { get; }
}
