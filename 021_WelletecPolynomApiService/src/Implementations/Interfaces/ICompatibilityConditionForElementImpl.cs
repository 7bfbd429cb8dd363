using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process ICompatibilityConditionForElement.
/// </summary>
internal interface ICompatibilityConditionForElementImpl : ICompatibilityConditionImpl
{
    ICompatibilityConditionForElement CompatibilityConditionForElement { get; }
}
