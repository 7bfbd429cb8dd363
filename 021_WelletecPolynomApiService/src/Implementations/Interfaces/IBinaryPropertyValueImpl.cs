using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBinaryPropertyValue.
/// </summary>
internal interface IBinaryPropertyValueImpl : IRawPropertyValueImpl
{
    IBinaryPropertyValue BinaryPropertyValue { get; }
}
