using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IComplexCondition.
/// </summary>
internal interface IComplexConditionImpl : IConditionImpl, IPropertyOwnerScopeImpl
{
    IComplexCondition ComplexCondition { get; }
}
