using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAdditionalUserOptions.
/// </summary>
internal interface IAdditionalUserOptionsImpl : IApiObjectImpl
{
    IAdditionalUserOptions AdditionalUserOptions { get; }
}
