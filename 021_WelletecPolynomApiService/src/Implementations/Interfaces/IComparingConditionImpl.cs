using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IComparingCondition.
/// </summary>
internal interface IComparingConditionImpl : IAbleToHaveNameImpl
{
    IComparingCondition ComparingCondition { get; }
}
