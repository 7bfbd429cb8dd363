/*
 * Adds to the property-definition contract a getter for the wrapper-layer double property
 * definition behind the implementing object.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IDoublePropertyDefinitionImpl : IPropertyDefinitionImpl
{
    IDoublePropertyDefinition DoublePropertyDefinition { get; }
}
