/*
 * Describes a formula as a deletable, codeable, named and described base group member with an id,
 * and exposes the wrapper-layer formula through a getter.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IFormulaImpl : IDeleteableApiObjectImpl, ICodeableApiObjectImpl, IBaseGroupMemberImpl, IAbleToHaveChangeableNameImpl, IAbleToHaveNameImpl, IAbleToHaveDescriptionImpl, IAbleToHaveIdImpl
{
    IFormula Formula { get; }
}
