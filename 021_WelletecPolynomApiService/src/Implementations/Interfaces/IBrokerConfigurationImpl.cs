using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBrokerConfiguration.
/// </summary>
internal interface IBrokerConfigurationImpl : IApiObjectImpl
{
    IBrokerConfiguration BrokerConfiguration { get; }
}
