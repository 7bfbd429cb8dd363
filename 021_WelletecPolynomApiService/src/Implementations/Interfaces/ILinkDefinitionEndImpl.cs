/*
 * Describes a link definition end as codeable, absolute-codeable, named with a changeable name,
 * described and id-bearing, plus a getter for its wrapper-layer object.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface ILinkDefinitionEndImpl : ICodeableApiObjectImpl, IAbsoluteCodeableApiObjectImpl, IAbleToHaveChangeableNameImpl, IAbleToHaveNameImpl, IAbleToHaveDescriptionImpl, IAbleToHaveIdImpl
{
    ILinkDefinitionEnd LinkDefinitionEnd { get; }
}
