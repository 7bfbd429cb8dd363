using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBusinessProcessDefinition.
/// </summary>
internal interface IBusinessProcessDefinitionImpl : IApiObjectImpl
{
    IBusinessProcessDefinition BusinessProcessDefinition { get; }
}
