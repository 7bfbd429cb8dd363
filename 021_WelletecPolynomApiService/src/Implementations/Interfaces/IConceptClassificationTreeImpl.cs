using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IConceptClassificationTree.
/// </summary>
internal interface IConceptClassificationTreeImpl : ITreeImpl
{
    IConceptClassificationTree ConceptClassificationTree { get; }
}
