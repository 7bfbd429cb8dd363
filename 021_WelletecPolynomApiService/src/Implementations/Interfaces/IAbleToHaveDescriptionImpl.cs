using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAbleToHaveDescription.
/// </summary>
internal interface IAbleToHaveDescriptionImpl : IApiObjectImpl
{
    IAbleToHaveDescription AbleToHaveDescription { get; }
}
