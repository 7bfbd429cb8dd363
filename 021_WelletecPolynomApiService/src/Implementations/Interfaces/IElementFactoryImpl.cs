/*
 * Combines the deletable, codeable and absolute-codeable object contracts, and adds a getter for
 * the wrapper-layer element factory behind the implementation.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IElementFactoryImpl : IDeleteableApiObjectImpl, ICodeableApiObjectImpl, IAbsoluteCodeableApiObjectImpl
{
    IElementFactory ElementFactory { get; }
}
