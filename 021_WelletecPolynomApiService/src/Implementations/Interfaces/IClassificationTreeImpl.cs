using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IClassificationTree.
/// </summary>
internal interface IClassificationTreeImpl : ITreeImpl
{
    Welletec.Polynom.Api.IClassificationTree ClassificationTree { get; }
}
