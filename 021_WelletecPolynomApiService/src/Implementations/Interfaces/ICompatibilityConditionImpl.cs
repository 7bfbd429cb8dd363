using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process ICompatibilityCondition.
/// </summary>
internal interface ICompatibilityConditionImpl : IConditionImpl, IPropertyOwnerScopeImpl
{
    ICompatibilityCondition CompatibilityCondition { get; }
}
