/*
 * Makes a link a named property owner scope with a getter for the wrapper-layer link.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface ILinkImpl : IPropertyOwnerScopeImpl, IAbleToHaveNameImpl
{
    ILink Link { get; }
}
