using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IComparingConditionDefinition.
/// </summary>
internal interface IComparingConditionDefinitionImpl : IDeleteableApiObjectImpl, IAbleToHaveChangeableNameImpl, ICodeableApiObjectImpl
{
    IComparingConditionDefinition ComparingConditionDefinition { get; }
}
