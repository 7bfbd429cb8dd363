/*
 * Treats a factory table row as a deletable, linkable property owner and property value owner with
 * an absolute code, and adds a getter for its wrapper-layer row.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IElementFactoryTableRowImpl : IPropertyOwnerImpl, IPropertyValueOwnerImpl, IDeleteableApiObjectImpl, IAbsoluteCodeableApiObjectImpl, ILinkableImpl
{
    IElementFactoryTableRow ElementFactoryTableRow
    {
        get;
    }
}
