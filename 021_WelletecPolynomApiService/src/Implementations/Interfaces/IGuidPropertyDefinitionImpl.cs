/*
 * Adds to the property-definition contract a getter for the wrapper-layer GUID property definition
 * behind the implementation.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IGuidPropertyDefinitionImpl : IPropertyDefinitionImpl
{
    IGuidPropertyDefinition GuidPropertyDefinition { get; }
}
