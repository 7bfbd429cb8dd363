using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IDataPatch.
/// </summary>
internal interface IDataPatchImpl : IAbleToHaveNameImpl, IAbleToHaveDescriptionImpl, IAbleToHaveIdImpl
{
    IDataPatch DataPatch { get; }
}
