/*
 * Gives a formula parameter a changeable name, an id and deletion. Through IEntityImpl it also
 * carries the identifier, release and state members, plus a getter for the wrapper-layer
 * parameter.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IFormulaParameterImpl : IAbleToHaveChangeableNameImpl, IAbleToHaveNameImpl, IObjectImpl, IEntityImpl, IDeleteableApiObjectImpl, IAbleToHaveIdImpl
{
    IFormulaParameter FormulaParameter { get; }
}
