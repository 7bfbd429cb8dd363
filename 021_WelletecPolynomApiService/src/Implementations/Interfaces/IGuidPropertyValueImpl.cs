/*
 * Adds to the property-value contract a getter for the wrapper-layer GUID property value behind
 * the implementation.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IGuidPropertyValueImpl : IPropertyValueImpl
{
    IGuidPropertyValue GuidPropertyValue { get; }

}
