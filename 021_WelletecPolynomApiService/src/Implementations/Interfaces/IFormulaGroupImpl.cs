/*
 * Makes a formula group a deletable base group that can itself own formula groups, with a getter
 * for its wrapper-layer object.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IFormulaGroupImpl : IBaseGroupImpl, IFormulaGroupOwnerImpl, IDeleteableApiObjectImpl
{
    IFormulaGroup FormulaGroup
    {
        get;
    }
}
