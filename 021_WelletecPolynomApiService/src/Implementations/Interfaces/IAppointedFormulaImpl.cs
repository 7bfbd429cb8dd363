using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAppointedFormula.
/// </summary>
internal interface IAppointedFormulaImpl : IDeleteableApiObjectImpl
{
    IAppointedFormula AppointedFormula { get; }
}
