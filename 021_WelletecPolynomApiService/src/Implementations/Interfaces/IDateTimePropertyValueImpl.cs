using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IDateTimePropertyValue.
/// </summary>
internal interface IDateTimePropertyValueImpl : IPropertyValueImpl
{
    IDateTimePropertyValue DateTimePropertyValue { get; }
}
