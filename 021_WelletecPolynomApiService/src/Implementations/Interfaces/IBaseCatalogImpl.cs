using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBaseCatalog.
/// </summary>
internal interface IBaseCatalogImpl : IApiObjectImpl, ILocateableApiObjectImpl, IAbleToHaveIdImpl, IAbleToHaveNameImpl
{
    IBaseCatalog BaseCatalog { get; }
}
