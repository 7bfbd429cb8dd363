/*
 * Adds to the locatable object contract a getter for the wrapper-layer linkable object behind the
 * implementation.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface ILinkableImpl : ILocateableApiObjectImpl
{
    ILinkable Linkable { get; }
}
