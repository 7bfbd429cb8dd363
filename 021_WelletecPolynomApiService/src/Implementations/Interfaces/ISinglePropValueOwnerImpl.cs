using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// An owner with a single property value whose definition can be asked for.
/// </summary>
internal interface ISinglePropValueOwnerImpl : IObjectImpl
{
    IPropertyDefinition GetPropertyDefinition();
}
