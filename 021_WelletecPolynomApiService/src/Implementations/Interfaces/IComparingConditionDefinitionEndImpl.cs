using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IComparingConditionDefinitionEnd.
/// </summary>
internal interface IComparingConditionDefinitionEndImpl : IApiObjectImpl
{
    IComparingConditionDefinitionEnd ComparingConditionDefinitionEnd { get; }
}
