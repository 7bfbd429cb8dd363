using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBusinessProcessItemDefinition.
/// </summary>
internal interface IBusinessProcessItemDefinitionImpl : IApiObjectImpl
{
    IBusinessProcessItemDefinition BusinessProcessItemDefinition { get; }
}
