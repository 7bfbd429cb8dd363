using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IApplicableApiObject.
/// </summary>
internal interface IApplicableApiObjectImpl : IAbleToHaveIdImpl, IApiObjectImpl
{
    IApplicableApiObject ApplicableApiObject { get; }
}
