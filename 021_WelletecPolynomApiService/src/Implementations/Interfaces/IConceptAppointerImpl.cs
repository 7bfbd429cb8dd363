using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IConceptAppointer.
/// </summary>
internal interface IConceptAppointerImpl : IAbleToHaveIdImpl
{
    IConceptAppointer ConceptAppointer { get; }
}
