using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBooleanPropertyValue.
/// </summary>
internal interface IBooleanPropertyValueImpl : IPropertyValueImpl
{
    IBooleanPropertyValue BooleanPropertyValue { get; }
}
