using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process ICondition.
/// </summary>
internal interface IConditionImpl : IDeleteableApiObjectImpl, IPropertyOwnerScopeImpl
{
    ICondition Condition { get; }
}
