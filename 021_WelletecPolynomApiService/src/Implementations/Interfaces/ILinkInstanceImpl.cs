/*
 * Treats a link instance as a deletable owner of properties and property values, and exposes its
 * wrapper-layer object through a getter.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface ILinkInstanceImpl : IPropertyOwnerImpl, IPropertyValueOwnerImpl, IDeleteableApiObjectImpl
{
    ILinkInstance LinkInstance { get; }

}
