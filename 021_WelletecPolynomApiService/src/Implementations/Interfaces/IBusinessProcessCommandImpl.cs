using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBusinessProcessCommand.
/// </summary>
internal interface IBusinessProcessCommandImpl : IAbleToHaveNameImpl
{
    IBusinessProcessCommand BusinessProcessCommand { get; }
}
