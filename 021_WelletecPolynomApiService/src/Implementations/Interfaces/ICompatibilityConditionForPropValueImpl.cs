using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process ICompatibilityConditionForPropValue.
/// </summary>
internal interface ICompatibilityConditionForPropValueImpl : ICompatibilityConditionImpl, ISinglePropertyValueOwnerImpl
{
    ICompatibilityConditionForPropValue CompatibilityConditionForPropValue { get; }
}
