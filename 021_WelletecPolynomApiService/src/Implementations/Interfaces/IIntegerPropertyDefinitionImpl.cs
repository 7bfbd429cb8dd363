/*
 * Adds to the property-definition contract a getter for the wrapper-layer integer property
 * definition behind the implementation.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IIntegerPropertyDefinitionImpl : IPropertyDefinitionImpl
{
    IIntegerPropertyDefinition IntegerPropertyDefinition { get; }

}
