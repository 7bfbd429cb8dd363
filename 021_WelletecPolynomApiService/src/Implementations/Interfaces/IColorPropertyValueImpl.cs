using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IColorPropertyValue.
/// </summary>
internal interface IColorPropertyValueImpl : IPropertyValueImpl
{
    IColorPropertyValue ColorPropertyValue { get; }
}
