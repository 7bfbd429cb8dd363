using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IConceptPropertySourceTree.
/// </summary>
internal interface IConceptPropertySourceTreeImpl : ITreeImpl
{
    IConceptPropertySourceTree ConceptPropertySourceTree { get; }
}
