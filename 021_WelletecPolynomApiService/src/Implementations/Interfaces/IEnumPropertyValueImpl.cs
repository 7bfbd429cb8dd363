/*
 * Adds to the plain property value contract a getter for the wrapper-layer enum property value.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IEnumPropertyValueImpl : IPropertyValueImpl
{
    IEnumPropertyValue EnumPropertyValue { get; }

}
