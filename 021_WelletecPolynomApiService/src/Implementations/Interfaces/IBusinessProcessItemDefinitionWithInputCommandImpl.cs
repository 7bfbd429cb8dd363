using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBusinessProcessItemDefinitionWithInputCommand.
/// </summary>
internal interface IBusinessProcessItemDefinitionWithInputCommandImpl : IApiObjectImpl
{
    IBusinessProcessItemDefinitionWithInputCommand BusinessProcessItemDefinitionWithInputCommand { get; }
}
