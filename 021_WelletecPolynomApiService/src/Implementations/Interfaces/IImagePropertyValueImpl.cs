/*
 * Builds the image property value on the raw property value contract and adds a getter for the
 * wrapper-layer image value.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IImagePropertyValueImpl : IRawPropertyValueImpl
{
    IImagePropertyValue ImagePropertyValue { get; }
}
