using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAppointedConcept.
/// </summary>
internal interface IAppointedConceptImpl : IApiObjectImpl
{
    IAppointedConcept AppointedConcept { get; }
}
