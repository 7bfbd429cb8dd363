/*
 * Adds an id to the property owner scope contract and exposes the link scope both as a
 * wrapper-layer object and as a scopes-model object.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface ILinkScopeImpl : IPropertyOwnerScopeImpl, IAbleToHaveIdImpl
{
    ILinkScope LinkScope { get; }
    Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope ModelLinkScope { get; }
}
