/*
 * Serves as the base for the bool, double, int and string enum items: a deletable row property
 * definition item plus a getter for the wrapper-layer described enum item.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IEnumWithDescriptionItemImpl : IRowPropertyDefinitionItemImpl, IDeleteableApiObjectImpl
{
    IEnumWithDescriptionItem EnumWithDescriptionItem { get; }
}
