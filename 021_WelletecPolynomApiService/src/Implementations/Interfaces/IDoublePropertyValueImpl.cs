/*
 * Adds to the property-value contract a getter for the wrapper-layer double property value that
 * the implementation exposes.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IDoublePropertyValueImpl : IPropertyValueImpl
{
    IDoublePropertyValue DoublePropertyValue { get; }

}
