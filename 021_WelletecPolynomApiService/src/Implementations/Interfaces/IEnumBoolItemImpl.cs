/*
 * Makes a boolean enumeration item a described enum item, a row property definition item and
 * deletable, with a getter for its wrapper-layer object.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IEnumBoolItemImpl : IEnumWithDescriptionItemImpl, IRowPropertyDefinitionItemImpl, IDeleteableApiObjectImpl
{
    IEnumBoolItem EnumBoolItem { get; }
}
