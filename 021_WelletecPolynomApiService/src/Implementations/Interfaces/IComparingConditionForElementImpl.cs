using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IComparingConditionForElement.
/// </summary>
internal interface IComparingConditionForElementImpl : IComparingConditionImpl
{
    IComparingConditionForElement ComparingConditionForElement { get; }
}
