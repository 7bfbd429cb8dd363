using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAbleToHaveElementFactoryLocation.
/// </summary>
internal interface IAbleToHaveElementFactoryLocationImpl : IApiObjectImpl
{
    IAbleToHaveElementFactoryLocation AbleToHaveElementFactoryLocation { get; }
}
