using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IDocumentGroupOwner.
/// </summary>
internal interface IDocumentGroupOwnerImpl : IBaseGroupOwnerImpl
{
    IDocumentGroupOwner DocumentGroupOwner { get; }
}
