using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IComparingConditionForPropValue.
/// </summary>
internal interface IComparingConditionForPropValueImpl : IComparingConditionImpl, ISinglePropertyValueOwnerImpl
{
    IComparingConditionForPropValue ComparingConditionForPropValue { get; }
}
