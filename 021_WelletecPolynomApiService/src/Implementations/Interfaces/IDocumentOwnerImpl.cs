using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IDocumentOwner.
/// </summary>
internal interface IDocumentOwnerImpl : IAbleToHaveIdImpl
{
    IDocumentOwner DocumentOwner { get; }
}
